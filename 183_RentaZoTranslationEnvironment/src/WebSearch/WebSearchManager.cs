using RentaZo.Common.ResFx;

namespace RentaZo.TranslationEnvironment.WebSearch
{
	/// <summary>
	/// The web search providers assigned to a project (one resource); without one, the default (empty) provider list.
	/// </summary>
	public class WebSearchManager : ResourceInProjectManager<WebSearchData>
	{
		private WebSearchData rules;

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

		protected override void onAllResourcesClosed() => rules = null;

		protected override void onNewResourceAvailable(string objectId, WebSearchData data) => rules = data;

		protected override void onResourceDataUpdated(string objectId, int index, WebSearchData data) => rules = data;

		protected override void onResourceNoLongerAvailable(string objectId, int index) => rules = null;
	}
}
