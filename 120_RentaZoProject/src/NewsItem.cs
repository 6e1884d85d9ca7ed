using System;

namespace RentaZo.Project
{
	/// <summary>
	/// One piece of news from the news feed, as the news views list it. Written from its callers
	/// (no part holds it): the dashboard news list and popup bind Title, Summary and Url/Link, the
	/// older news page shows Title, Text and Date.
	/// </summary>
	public class NewsItem
	{
		public string Title { get; set; }

		/// <summary>
		/// The short text of the piece (the feed item's description).
		/// </summary>
		public string Text { get; set; }

		/// <summary>
		/// The web page of the whole piece.
		/// </summary>
		public string Link { get; set; }

		public DateTime Date { get; set; }

		/// <summary>
		/// The name the news views' markup binds for the text.
		/// </summary>
		public string Summary
		{
			get { return Text; }
		}

		/// <summary>
		/// The name the dashboard news list's markup binds for the link.
		/// </summary>
		public string Url
		{
			get { return Link; }
		}
	}
}
