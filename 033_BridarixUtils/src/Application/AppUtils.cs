using System.IO;
using System.Reflection;

namespace Bridarix.Utils.Application
{
	/// <summary>
	/// Program-level helpers (in no part; written from 214's StatisticsResultHandler, which looks for its XSLT files beside the program).
	/// </summary>
	public static class AppUtils
	{
		/// <summary>
		/// The folder of the program that was started (of this assembly where no entry assembly is known, as under a test host).
		/// </summary>
		public static string GetAppStartupPath()
		{
			Assembly assembly = Assembly.GetEntryAssembly() ?? typeof(AppUtils).Assembly;
			return Path.GetDirectoryName(assembly.Location);
		}
	}
}
