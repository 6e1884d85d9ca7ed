using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Xml.Linq;
using Bridarix.Utils;
using RentaZo.Controls.Application.UserSettings;
using RentaZo.Project.Services;

namespace RentaZo.Project
{
	/// <summary>
	/// Loads the news feed once per run, in the background, for the dashboard's news list, its
	/// news button and popup. Written from its callers (no part holds it). The feed is an RSS
	/// document read from the news server (ClientDevConfig.NewsFeedAddress, when set, points it
	/// elsewhere, as for the client report of NewsFeedManager). Nothing is loaded while the user
	/// has turned news off.
	/// </summary>
	public class NewsLoader
	{
		private const string address = "http://news.example/feed/";

		private static readonly object instanceLock = new object();
		private static NewsLoader instance;

		/// <summary>
		/// The loader; the first use starts the loading.
		/// </summary>
		public static NewsLoader Instance
		{
			get
			{
				lock (instanceLock)
				{
					if (instance == null)
					{
						instance = new NewsLoader();
						instance.start();
					}
					return instance;
				}
			}
		}

		/// <summary>
		/// The loaded items, newest first; empty until the news is loaded.
		/// </summary>
		public List<NewsItem> Items { get; private set; }

		public bool NewsLoaded { get; private set; }

		public bool NewsLoadingFailed { get; private set; }

		/// <summary>
		/// The date of the newest piece the user had seen before this run's loading: later pieces
		/// count as new.
		/// </summary>
		public DateTime LastDate { get; private set; }

		public event Action NewsLoadedEvent;

		public event Action NewsLoadingFailedEvent;

		/// <summary>
		/// Raised after loading with the number of pieces newer than LastDate, when there is any.
		/// </summary>
		public event Action<int> NewPieceOfNews;

		private NewsLoader()
		{
			Items = new List<NewsItem>();
		}

		private void start()
		{
			if (UserApplicationData.Instance.SuppressNews)
				return;
			LastDate = UserApplicationData.Instance.LastViewedNewsDate;
			var thread = new Thread(load);
			thread.IsBackground = true;
			thread.Start();
		}

		private void load()
		{
			List<NewsItem> items;
			try
			{
				var req = (HttpWebRequest)WebRequest.Create(ClientDevConfig.Instance.NewsFeedAddress ?? address);
				req.Timeout = 20000;
				using (var response = req.GetResponse())
				using (var stream = response.GetResponseStream())
				{
					items = Parse(new StreamReader(stream).ReadToEnd());
				}
			}
			catch (Exception exc)
			{
				Log.WriteError("Loading the news failed.", exc);
				NewsLoadingFailed = true;
				NewsLoadingFailedEvent?.Invoke();
				return;
			}

			Items = items;
			NewsLoaded = true;
			NewsLoadedEvent?.Invoke();

			int newCount = items.Count(i => i.Date > LastDate);
			if (newCount > 0)
			{
				UserApplicationData.Instance.LastViewedNewsDate = items.Max(i => i.Date);
				NewPieceOfNews?.Invoke(newCount);
			}
		}

		/// <summary>
		/// Reads the items of an RSS 2.0 feed (title, link, description, pubDate), newest first.
		/// </summary>
		internal static List<NewsItem> Parse(string feed)
		{
			var items = new List<NewsItem>();
			foreach (var item in XDocument.Parse(feed).Descendants("item"))
			{
				DateTime date;
				var pubDate = (string)item.Element("pubDate");
				if (pubDate == null || !DateTime.TryParse(pubDate, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal, out date))
					date = DateTime.MinValue;
				items.Add(new NewsItem
				{
					Title = ((string)item.Element("title") ?? "").Trim(),
					Link = ((string)item.Element("link") ?? "").Trim(),
					Text = ((string)item.Element("description") ?? "").Trim(),
					Date = date
				});
			}
			return items.OrderByDescending(i => i.Date).ToList();
		}
	}
}
