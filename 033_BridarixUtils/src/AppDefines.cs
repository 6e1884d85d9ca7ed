using System;
using System.Runtime.CompilerServices;

// Bridarix.Utils.AppDefines is internal, shared with its two callers only: 115 files import both Bridarix.Utils and
// RentaZo.Common and name RentaZo.Common.AppDefines (105) plainly, which a second public AppDefines would make ambiguous.
[assembly: InternalsVisibleTo("RentaZo")]
[assembly: InternalsVisibleTo("RentaZo.DocConverters.PowerPointInteropWrappers")]
[assembly: InternalsVisibleTo("RentaZo.QA")]
[assembly: InternalsVisibleTo("RentaZo.Translation")]
[assembly: InternalsVisibleTo("RentaZo.DocConverters.ExcelInteropWrappers")]

namespace Bridarix.Utils
{
	/// <summary>
	/// The host program's names, given at start-up (050's Main), and facts about the process.
	/// </summary>
	internal static class AppDefines
	{
		public static string AppName { get; private set; }
		public static string ClientAppDirName { get; private set; }

		public static void Initialize(string appName, string clientAppDirName)
		{
			AppName = appName;
			ClientAppDirName = clientAppDirName;
		}

		/// <summary> True in a service or other process with no user to answer dialogs. </summary>
		public static bool RunningInNonInteractiveEnvironment
		{
			get { return !Environment.UserInteractive; }
		}
	}
}
