using System.Diagnostics;
using System.Windows.Forms;
using RentaZo.Activator.Common;
using RentaZo.CommonControls;
using Bridarix.Utils;
using RentaZo.Common;
using RentaZo.Common.Application;
using RentaZo.Common.Activation;
using RentaZo.Controls.Application.UserSettings;
using UserApplicationData = RentaZo.Controls.Application.UserSettings.UserApplicationData;

namespace RentaZo.Controls {
	/// <summary>
	/// A helper class of Help pages
	/// </summary>
	public class HelpHelper : HelpHelperService, IHelpHelper {
		/// <summary>
		/// The relative path of current help
		/// </summary>
		public static string AdHocHelpTopic;
		/// <summary>
		/// Standard (default) private constructor
		/// </summary>
		private HelpHelper() {
		}

		/// <summary>
		/// Complete help file path of the current culture
		/// </summary>
		public static string HelpFilePath {
			get {
				return helpFilePath;
			}
		}

		/// <summary>
		/// The downloaded help file of the standard editions in the help folder (120's HelpDownloadForm
		/// saves "AppHelp" + major + minor, "_ger" for German, ".chm" there)
		/// </summary>
		public static string HelpFileName {
			get {
				return System.IO.Path.Combine(helpFilePath ?? ".", "AppHelp" + helpMajorVersion + helpMinorVersion
					+ (UserApplicationData.Instance.CurrentUILanguage == "de" ? "_ger" : "") + ".chm");
			}
		}

		/// <summary>
		/// The downloaded full help file (full edition, or asked for) beside HelpFileName: its name ends "_full.chm"
		/// </summary>
		public static string FullHelpFileName {
			get {
				return HelpFileName.Substring(0, HelpFileName.Length - ".chm".Length) + "_full.chm";
			}
		}

		/// <summary>
		/// The project manager edition (prmplugin product at ProjectManager) reads the full help
		/// (120's DashboardUpdatesLicensesControl)
		/// </summary>
		public static bool IsPMEdition() {
			Edition prmEdition = ActivationHandler.GetStrongestEdition(new Product(Product.ProductTypes.prmplugin));
			return prmEdition != null && prmEdition.EditionType == Edition.EditionTypes.ProjectManager;
		}

		/// <summary>
		/// The help of this version for this edition is downloaded
		/// </summary>
		public static bool ProperHelpExists() {
			return System.IO.File.Exists(IsPMEdition() ? FullHelpFileName : HelpFileName);
		}

		/// <summary>
		/// A full help of any version is in the help folder
		/// </summary>
		public static bool IsThereHelpForPMAnyVersion() {
			return helpFilesOfAnyVersion(true);
		}

		/// <summary>
		/// A standard help of any version is in the help folder
		/// </summary>
		public static bool IsThereHelpForTProAnyVersion() {
			return helpFilesOfAnyVersion(false);
		}

		private static bool helpFilesOfAnyVersion(bool full) {
			string folder = helpFilePath ?? ".";
			if (!System.IO.Directory.Exists(folder))
				return false;
			foreach (string file in System.IO.Directory.GetFiles(folder, "AppHelp*.chm")) {
				if (file.EndsWith("_full.chm") == full)
					return true;
			}
			return false;
		}

		/// <summary>
		/// Init function to configure the help object
		/// </summary>
		public static void Init() {
			RentaZoVersion rentaZoVersion = ActivationHandler.GetMainProductVersion();

			// A single instance is passed to Initialize and to the dependency registry, so both
			// share the same helper.
			HelpHelper helper = new HelpHelper();
			// The version, install directory and current UI language are read once at this point.
			// The language can change later, and ShowWebHelp then reads it again.
			Initialize(helper,
				rentaZoVersion.Major, rentaZoVersion.Minor,
					InstallationDirectory.Get(),
					UserApplicationData.Instance.CurrentUILanguage);
			// Code that resolves IHelpHelper gets this same instance, and its ShowHelp goes to the
			// static web help.
			DependencyCollector.SetDependency<IHelpHelper>("HelpHelper", () => { return helper; });
		}

		/// <summary>
		/// Show the Help by an instance of the HelpHelper
		/// </summary>
		/// <param name="parent">Parent of the window</param>
		/// <param name="page">The relative url of the required page</param>
		public static void ShowHelp(Control parent, string page) {
			// The parent control is not used, because help opens in the default browser.
			ShowWebHelp(page);
		}

		/// <summary>
		/// Show help page without a parent
		/// </summary>
		/// <param name="page">The relative url of the required page</param>
		public static void ShowHelp(string page) {
			ShowWebHelp(page);
		}

		public static void ShowHelp(string page, string topic = "Workspace") {
			ShowWebHelp(page, topic);
		}

		/// <summary>
		/// Show WebHelp page
		/// </summary>
		/// <param name="page">The page relative url</param>
		public static void ShowWebHelp(string page, string topic = "Workspace") {
			// When helpLangString is null or empty, "en" is used; otherwise the current UI
			// language is used.
			string helpCulture = string.IsNullOrEmpty(helpLangString) ? "en" : UserApplicationData.Instance.CurrentUILanguage;
			
			string url = GetWebHelpUrl(helpCulture, page, topic);
			// The URL is handed to the shell, which opens it in the default browser.
			Process.Start(url);
		}

		/// <summary>
		/// Show AdHoc help with the actual topic
		/// </summary>
		public static void ShowAdHocHelp() {
			// AdHocHelpTopic is passed as the page, with the default "Workspace" topic.
			ShowWebHelp(AdHocHelpTopic);
		}
		protected override void showHelp(string t) {
			ShowWebHelp(t);
		}

		void IHelpHelper.ShowHelp(string page) {
			ShowHelp(page);
		}
	}
}
