using System.Collections.Generic;
using System.Windows.Forms;
using RentaZo.Controls;
using System.IO;
// using RentaZo.Controls.Application.IO; (no part holds this namespace; nothing here needs it)
using Bridarix.Utils.GUI;
using RentaZo.Controls.Application;
// using RentaZo.Controls.Application.Networking; (no part holds this namespace; nothing here needs it)
// using RentaZo.Controls.Application.Dialogs; (no part holds this namespace; nothing here needs it)
using Bridarix.Utils.WebTools;
using RentaZo.Common;
// using RentaZo.Controls.Application.LocalSettings; (no part holds this namespace; nothing here needs it)
using RentaZo.Controls.Application.UserSettings;
// using RentaZo.Controls.Application.Controls; (no part holds this namespace; nothing here needs it)
using System.Net.NetworkInformation;
// using RentaZo.Controls.Application.Workspace; (no part holds this namespace; nothing here needs it)
// using RentaZo.Controls.Application.UserControls; (no part holds this namespace; nothing here needs it)
using System.Windows.Forms.Integration;
using System.Windows.Media.Animation;
using System.Reflection;
using System.Xml.Serialization;
// using RentaZo.Project.RiskAssessment; (no part holds this namespace; nothing here needs it)
using RentaZo.TranslationEnvironment;

namespace RentaZo.Project {
	/// <summary>
	/// Wraps the news feed widget (NewsFeedCtrl) within an embedded browser.
	/// </summary>
	class NewsFeedPage : HtmlPage<object> {
		private NewsFeedCtrl nfc;


		#region Initialization

		public NewsFeedPage()
			: base(null, null) {
			this.nfc = new NewsFeedCtrl();
			this.AddControl(nfc);

			// The stylesheet is an embedded resource. If it is not found, the page keeps its
			// default CSS and no error is raised.
			Assembly ass = Assembly.GetExecutingAssembly();
			Stream numbersSteam = ass.GetManifestResourceStream("RentaZo.Project.TabDocuments.Dashboard.NewsFeed.css");
			if (numbersSteam != null) {
				using (StreamReader sr = new StreamReader(numbersSteam)) {
					this.CSS = sr.ReadToEnd();
				}
			}
		}

		protected override void InitControls() {
		}

		#endregion


		#region Public interface

		public void ShowNews(List<NewsItem> items, string defaultBrowserPath) {
			// When news is turned off, an empty list is passed instead of null, so the control
			// does not mark a failure. It then shows the disabled message, because it checks the
			// setting first.
			if (UserApplicationData.Instance.SuppressNews) {
				nfc.NewsItems = new List<NewsItem>();
			}
			else {
				nfc.NewsItems = items;
			}
			nfc.DefaultBrowserPath = defaultBrowserPath;
		}

		#endregion

	}
}
