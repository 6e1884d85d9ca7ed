using System;
using System.IO;

namespace RentaZo.Common
{
	/// <summary>
	/// The program's names and folders (Bridarix.Utils.AppDefines is initialized from AppName and
	/// ClientAppDirName).
	/// </summary>
	public static class AppDefines
	{
		public static readonly string AppName = "rentaZo";
		/// <summary> The help file the older help callers name (HelpHelper.ShowHelp(HelpFileName, topic)). </summary>
		public static readonly string HelpFileName = AppName + ".chm";
		/// <summary> Help topics of the new-project wizard's pages: project data, documents, translation memories (120's TransitPackageImportForm). </summary>
		public static readonly string WizardNewProject1 = "New-project-wizard-project-data.html";
		public static readonly string WizardNewProject2 = "New-project-wizard-documents.html";
		public static readonly string WizardNewProject3 = "New-project-wizard-translation-memories.html";
		/// <summary> Folder name under the user's and the machine's application data folders. </summary>
		public static readonly string ClientAppDirName = "rentaZo";
		public static readonly string ServerAppDirName = "rentaZo Server";
		public static readonly string RentaZoServerIsRunningMutexName_WithoutGlobalPrefix = "RentaZoServerIsRunningMutex";
		/// <summary> Name of the Task Scheduler task that runs the auto-update of a terminal server installation. </summary>
		public static readonly string TSAutoUpdateScheduledTaskName = AppName + " TS AutoUpdate";

		/// <summary> Who administers server projects: set by the appSettings key ServerProjectAdminSecurityMode, else Default. </summary>
		public enum ServerProjectAdminSecurityModeEnum { Default, BC2008, ProjectBasedSecurity, UnrestrictedForAdmin }

		public static ServerProjectAdminSecurityModeEnum ServerProjectAdminSecurityMode
		{
			get
			{
				ServerProjectAdminSecurityModeEnum mode;
				return Enum.TryParse(System.Configuration.ConfigurationManager.AppSettings["ServerProjectAdminSecurityMode"], out mode) ? mode : ServerProjectAdminSecurityModeEnum.Default;
			}
		}

		/// <summary> Machine-wide data folder of the client. </summary>
		public static readonly string AppDataBasePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), ClientAppDirName);

		/// <summary> The folder the program runs from. </summary>
		public static string InstallationDirectory
		{
			get { return AppDomain.CurrentDomain.BaseDirectory; }
		}

		public static string TempDirForUser
		{
			get
			{
				string dir = Path.Combine(Path.GetTempPath(), ClientAppDirName);
				Directory.CreateDirectory(dir);
				return dir;
			}
		}

		/// <summary> True in a service or other process with no user to answer dialogs. </summary>
		public static bool RunningInNonInteractiveEnvironment
		{
			get { return !Environment.UserInteractive; }
		}
	}
}
