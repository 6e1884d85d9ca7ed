using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using RentaZo.Controls;
// using RentaZo.Controls.Application.IO; (no part holds this namespace; nothing here needs it)
using Bridarix.Utils.GUI;
using RentaZo.Controls.Application;
// using RentaZo.Controls.Application.Networking; (no part holds this namespace; nothing here needs it)
// using RentaZo.Controls.Application.Dialogs; (no part holds this namespace; nothing here needs it)
using Bridarix.Utils.WebTools;
using System.Diagnostics;
using RentaZo.Common;
// using RentaZo.Controls.Application.LocalSettings; (no part holds this namespace; nothing here needs it)
using RentaZo.Controls.Application.UserSettings;
// using RentaZo.Controls.Application.Controls; (no part holds this namespace; nothing here needs it)
using System.Net.NetworkInformation;
// using RentaZo.Controls.Application.Workspace; (no part holds this namespace; nothing here needs it)
// using RentaZo.Controls.Application.UserControls; (no part holds this namespace; nothing here needs it)
using System.Windows.Forms.Integration;
using System.Windows.Media.Animation;
using System.Xml.Serialization;
// using RentaZo.Project.RiskAssessment; (no part holds this namespace; nothing here needs it)
using RentaZo.TranslationEnvironment;

namespace RentaZo.Project {
	/// <summary>
	/// RentaZo news feed widget inside an embedded browser.
	/// </summary>
	class NewsFeedCtrl : HtmlControl {
		/// <summary>
		/// Null means nothing has arrived yet, or that loading failed; failedToLoadItems tells the
		/// two apart.
		/// </summary>
		private List<NewsItem> newsItems;
		/// <summary>
		/// Only ever set to true, never reset, so once a null list is given the failure message
		/// stays until a non-null list replaces it.
		/// </summary>
		private bool failedToLoadItems;
		/// <summary>
		/// Set this to override the default browser path.
		/// </summary>
		private string defaultBrowserPath;


		#region Initialization

		public NewsFeedCtrl()
			: base("newsFeed") {
		}

		#endregion


		#region HTML output

		/// <summary>
		/// Picks exactly one view, with this precedence: disabled, then loading, then failed, then
		/// the item list. An empty list renders an empty scroller.
		/// </summary>
		protected override string EmitHtml() {
			string o = "";

			bool hide = UserApplicationData.Instance.SuppressNews;
			if (hide) {
				string hiddenMessage = RentaZoResourceManager.Instance.GetString("NewsFeed.Disabled");
				o += "<div id='loading'>" + HTMLEncodingHelper.EscapeHtml(hiddenMessage) + "</div>\r\n";
			}
			else if (newsItems == null && !failedToLoadItems) {
				string loadingMessage = RentaZoResourceManager.Instance.GetString("NewsFeed.Loading");
				o += "<div id='loading'>" + HTMLEncodingHelper.EscapeHtml(loadingMessage) + "</div>\r\n";
			}
			else if (newsItems == null && failedToLoadItems) {
				string failedMessage = RentaZoResourceManager.Instance.GetString("NewsFeed.FailedToLoad");
				o += "<div id='failed'>" + HTMLEncodingHelper.EscapeHtml(failedMessage) + "</div>\r\n";
			}
			else {
				o += "<div id='mainframe'><div id='scroller'>\r\n";

				int current = 0;
				foreach (var item in newsItems) {
					string one = "";
					one += "<div class='item'>\r\n";
					// The link ids carry the item's index, e.g. the third item gets linkTitle2 and
					// linkText2; HandleLinkClick parses that number back.
					one += "<div class='title'><a href='#' id='##linkID-title##'>##title##</a></div>\r\n";
					one += "<div class='date'>##date##</div>\r\n";
					one += "<div class='text'>##text## <a href='#' id='##linkID-text##'>»»»</a></div>\r\n";
					one += "</div>\r\n";

					// The date is not escaped, unlike the title and text.
					one = one.Replace("##date##", item.Date.ToShortDateString());
					one = one.Replace("##title##", HTMLEncodingHelper.EscapeHtml(item.Title));
					one = one.Replace("##text##", HTMLEncodingHelper.EscapeHtml(item.Text));
					one = one.Replace("##linkID-title##", "linkTitle" + current.ToString());
					one = one.Replace("##linkID-text##", "linkText" + current.ToString());

					o += one;

					current++;
				}

				o += "</div></div>\r\n";
			}

			// Turns every &apos; in the finished markup back into a plain apostrophe, including
			// any in escaped titles or texts.
			o = o.Replace("&apos;", "'");

			return o;
		}

		#endregion


		#region Public interface

		/// <summary>
		/// Changes the news items to be displayed. If this is null, it indicates an error to display.
		/// </summary>
		public List<NewsItem> NewsItems {
			// Passing null marks a load failure; any non-null list, even an empty one, is shown as
			// items.
			set {
				this.newsItems = value;
				if (this.newsItems == null) {
					this.failedToLoadItems = true;
				}
			}
		}

		public string DefaultBrowserPath {
			set {
				defaultBrowserPath = value;
			}
		}

		#endregion


		#region Misc. UI events

		/// <summary>
		/// Returns false, so the click is not handled, when the id has no valid index or the item
		/// link is not an absolute http or https address.
		/// </summary>
		public override bool HandleLinkClick(string linkId, HtmlElementEventArgs e) {
			string index = "";
			if (linkId.StartsWith("linkTitle")) {
				index = linkId.Replace("linkTitle", "");
			}
			if (linkId.StartsWith("linkText")) {
				index = linkId.Replace("linkText", "");
			}

			int t;
			if (!int.TryParse(index, out t))
				return false;

			// Guards against ids that do not match the current list.
			if (t < 0 || t >= this.newsItems.Count)
				return false;

			NewsItem item = this.newsItems[t];
			Uri linkUri;
			if (!TryGetWebUri(item.Link, out linkUri))
				return false;

			string link = linkUri.AbsoluteUri;
			if ( string.IsNullOrEmpty( defaultBrowserPath ) ) {
				Process.Start( link );
			} else {
				try {
					Process.Start( defaultBrowserPath, link );
				} catch ( Win32Exception ) {
					Process.Start( link );
				}
			}

			return true;
		}

		/// <summary>
		/// Schemes such as file or mailto are rejected, so only web pages are ever handed to
		/// Process.Start.
		/// </summary>
		private static bool TryGetWebUri(string link, out Uri uri) {
			if (string.IsNullOrEmpty(link) || !Uri.TryCreate(link, UriKind.Absolute, out uri)) {
				uri = null;
				return false;
			}
			return uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps;
		}

		#endregion

	}

}
