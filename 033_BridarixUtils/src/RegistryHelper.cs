using Microsoft.Win32;

namespace Bridarix.Utils
{
	/// <summary>
	/// Registry keys of the company's programs.
	/// </summary>
	public static class RegistryHelper
	{
		/// <summary>
		/// HKLM\SOFTWARE\Bridarix, or the named key below it; null when it does not exist.
		/// </summary>
		public static RegistryKey OpenSoftwareBridarix(string subKeyName = null, bool writable = false)
		{
			string path = @"SOFTWARE\Bridarix" + (string.IsNullOrEmpty(subKeyName) ? "" : @"\" + subKeyName);
			return Registry.LocalMachine.OpenSubKey(path, writable);
		}
	}
}
