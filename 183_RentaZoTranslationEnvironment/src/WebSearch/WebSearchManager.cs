using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Web;
using RentaZo.Common;
using RentaZo.Common.ResFx;

namespace RentaZo.TranslationEnvironment.WebSearch
{
	/// <summary>
	/// The web search providers assigned to a project (one resource); without one, the default (empty) provider list.
	/// </summary>
	public class WebSearchManager : ResourceInProjectManager<WebSearchData>
	{
		private WebSearchData rules;

		// The managers (one per target language) that hold the project's web search resource; until one does (and after
		// Close) the project has to set web search up again (IProject.InitializeWebSearch).
		private static readonly HashSet<WebSearchManager> open = new HashSet<WebSearchManager>();

		public WebSearchManager() : base("WebSearch")
		{
		}

		public WebSearchData CurrentWebSearchRules
		{
			get
			{
				RefreshResources();
				return rules ?? WebSearchData.CreateDefault();
			}
		}

		public static bool IsInitializationRequired()
		{
			lock (open)
				return open.Count == 0;
		}

		/// <summary>Closes the web search resources of every manager (the project is closing).</summary>
		public static void Close()
		{
			WebSearchManager[] managers;
			lock (open)
				managers = open.ToArray();
			foreach (WebSearchManager manager in managers)
				manager.CloseAllResources();
		}

		private void setOpen(bool isOpen)
		{
			lock (open)
				if (isOpen)
					open.Add(this);
				else
					open.Remove(this);
		}

		/// <summary>
		/// Opens, in the user's web browser, the search of each provider in use for the text. A provider's search string
		/// is the request URL that the query is appended to: the words joined by the provider's multi-word separator,
		/// each URL-encoded in the provider's page encoding, quotes written as the provider encodes them. Providers that
		/// search by a POST request need the program's own browser window, which no part holds: they are skipped.
		/// </summary>
		public static void Search(string text, WebSearchManager manager, LanguagePair languagePair)
		{
			foreach (ProviderInfo provider in manager.CurrentWebSearchRules.Providers.Where(p => p.UseInSearch && !p.UsePostRequest))
				Process.Start(new ProcessStartInfo(GetSearchUrl(provider, text)) { UseShellExecute = true });
		}

		internal static string GetSearchUrl(ProviderInfo provider, string text)
		{
			Encoding encoding = provider.GetPageEncoding();
			string quote = string.IsNullOrEmpty(provider.QuotesEncodedAs) ? HttpUtility.UrlEncode("\"", encoding) : provider.QuotesEncodedAs;
			var words = (text ?? "").Split(new[] { ' ', '\t', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries)
				.Select(w => string.Join(quote, w.Split('"').Select(part => HttpUtility.UrlEncode(part, encoding))));
			return provider.SearchString + string.Join(provider.MultiWordPhaseSeparator ?? "+", words);
		}

		protected override void onAllResourcesClosed()
		{
			rules = null;
			setOpen(false);
		}

		protected override void onNewResourceAvailable(string objectId, WebSearchData data)
		{
			rules = data;
			setOpen(true);
		}

		protected override void onResourceDataUpdated(string objectId, int index, WebSearchData data) => rules = data;

		protected override void onResourceNoLongerAvailable(string objectId, int index)
		{
			rules = null;
			setOpen(false);
		}
	}
}
