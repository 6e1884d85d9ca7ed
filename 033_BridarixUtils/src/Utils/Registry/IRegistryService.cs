using Microsoft.Win32;

namespace Bridarix.Utils.Utils.Registry
{
	/// <summary>
	/// Registry reads, behind an interface so they can be replaced.
	/// </summary>
	internal interface IRegistryService
	{
		T GetValue<T>(RegistryHive hive, string keyPath, string valueName);
	}
}
