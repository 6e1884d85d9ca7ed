using System.Collections.Generic;
using Microsoft.Win32;

namespace Bridarix.Utils.OS
{
	public static class SetupHelper
	{
		private static readonly Dictionary<string, bool> installedServices = new Dictionary<string, bool>();

		/// <summary>
		/// True when a Windows service of this name is registered on the machine; the answer is
		/// looked up once per name and kept for the process lifetime.
		/// </summary>
		public static bool IsAppInstalledAsWindowsServiceCached(string serviceName)
		{
			lock (installedServices)
			{
				if (!installedServices.TryGetValue(serviceName, out bool installed))
				{
					using (var key = Registry.LocalMachine.OpenSubKey(@"SYSTEM\CurrentControlSet\Services\" + serviceName))
						installed = key != null;
					installedServices.Add(serviceName, installed);
				}
				return installed;
			}
		}
	}
}
