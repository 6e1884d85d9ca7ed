using System;
using System.Xml.Serialization;
using Microsoft.Win32;

namespace RentaZo.Activator.Common
{
	/// <summary>
	/// Reads the deployment mode from the registry once per process and caches it. Later registry
	/// changes are not seen until restart.
	/// </summary>
	public static class DeploymentMode
	{
		private static MultiUserDeploymentModes? _multiUserDeploymentModeCached;
		
		public static MultiUserDeploymentModes MultiUserDeploymentMode
		{
			get
			{
				if (!_multiUserDeploymentModeCached.HasValue)
				{
					using (RegistryKey key = Bridarix.Utils.RegistryHelper.OpenSoftwareBridarix(null, false))
					{
						if (key != null)
						{
							object value = key.GetValue("RentaZoDeploymentMode");
							// A missing key or value, or the value 0, means Regular and 1 means
							// MultiUser. Any other value throws, and that result is not cached, so
							// the read repeats on every access.
							if (value == null || value.ToString() == "0")
								_multiUserDeploymentModeCached = MultiUserDeploymentModes.Regular;
							else if (value.ToString() == "1")
								_multiUserDeploymentModeCached = MultiUserDeploymentModes.MultiUser;
							else
								throw new ApplicationException(@"HKLM\SOFTWARE\Bridarix\RentaZoDeploymentMode value invalid.");
						}
						else
							_multiUserDeploymentModeCached = MultiUserDeploymentModes.Regular;
					}
				}

				return _multiUserDeploymentModeCached.Value;
			}
		}
	}
}
