/*
 * Reads a single registry value from the default view of a hive and converts it to the requested
 * type.
 */
using Microsoft.Win32;

namespace Bridarix.Utils.Utils.Registry
{
	/// <summary>
	///   Implements registry read operations.
	/// </summary>
	internal class RegistryService : IRegistryService
	{
		public T GetValue<T>(RegistryHive hive, string keyPath, string valueName)
		{
			object value = GetValue(hive, keyPath, valueName);
			// A missing key or value gives null, hence default(T); other values go through
			// Convert.ChangeType.
			return value == null ? default : (T)System.Convert.ChangeType(value, typeof(T));
		}

		private object GetValue(RegistryHive hive, string keyPath, string valueName)
		{
			using (RegistryKey hiveKey = RegistryKey.OpenBaseKey(hive, RegistryView.Default))
			using (RegistryKey key = hiveKey.OpenSubKey(keyPath))
			{
				return key?.GetValue(valueName);
			}
		}
	}
}
