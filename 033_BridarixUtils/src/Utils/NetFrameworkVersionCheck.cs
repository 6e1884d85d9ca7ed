/*
 * Reports whether the registry lists an installed .NET Framework whose version, read from the
 * "vX.Y" subkey names under NDP, equals the given number, with a matching service pack unless none
 * is requested.
 */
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
						string[] numberPartArray = versionName.Remove(0, 1).Split('.');

						// Only the first two parts count: "v4.0.30319" gives 4.0 and "v3.5" gives
						// 3.5.
						double checkVersion = double.Parse(numberPartArray[0]);
						if (numberPartArray.Length > 1) {
							double tempDouble = double.Parse(numberPartArray[1]);
							// Minor numbers are scaled until below 1, so 1 and 10 both become 0.1
							// here.
							while (tempDouble >= 1) {
								tempDouble = tempDouble / 10f;
							}

							checkVersion = checkVersion + tempDouble;
						}

						int checkServicePack;
						using (RegistryKey versionKey = rootKey.OpenSubKey(versionName)) {
							// A subkey without an SP value counts as service pack 0.
							checkServicePack = Convert.ToInt32(versionKey.GetValue("SP", 0));
						}
						if (checkVersion == version) {
							// A null servicePack accepts any service pack.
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
