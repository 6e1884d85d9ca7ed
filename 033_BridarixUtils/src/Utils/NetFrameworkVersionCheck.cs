using System;
using Microsoft.Win32;

namespace Bridarix.Utils.Utils
{
	public static class NETFrameworkVersionCheck
	{
		public static bool CheckFrameworkVersion(double version,
												 int? servicePack)
		{
			using (RegistryKey rootKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\NET Framework Setup\NDP")) {
				string[] versionNames = rootKey.GetSubKeyNames();
				foreach (string versionName in versionNames) {
					if (versionName.StartsWith("v")) {
						// Subkeys like "v3.5" split to 3 and 5; the minor part is scaled below 1,
						// giving 3.5.
						string[] numberPartArray = versionName.Remove(0, 1).Split('.');

						double checkVersion = double.Parse(numberPartArray[0]);
						if (numberPartArray.Length > 1) {
							double tempDouble = double.Parse(numberPartArray[1]);
							// Minor numbers such as 10 become 1.0 here, not 0.1, because the loop
							// only runs while above 1.
							while (tempDouble > 1) {
								tempDouble = tempDouble / 10f;
							}

							checkVersion = checkVersion + tempDouble;
						}

						int checkServicePack = Convert.ToInt32(rootKey.OpenSubKey(versionName).GetValue("SP", 0));
						// Exact double comparison, so the requested version must be written the
						// same way, e.g. 3.5.
						if (checkVersion == version) {
							// A null servicePack accepts any installed service pack level.
							if ((!servicePack.HasValue) ||
								(checkServicePack == servicePack.GetValueOrDefault() &&
								 servicePack.HasValue)
							) {
								return true;
							}
						}
					}
				}

				return false;
			}
		}
	}
}
