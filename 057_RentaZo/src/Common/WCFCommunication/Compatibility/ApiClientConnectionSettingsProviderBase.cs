/*
 * Base for app settings sources backed by a dictionary that derived classes supply; reads give
 * null for unknown keys, and writes update only keys already present, then pass the change to
 * SetConfig.
 */
using System.Collections.Generic;

namespace RentaZo.Common.WCFCommunication.Compatibility
{
	public abstract class ApiClientConnectionSettingsProviderBase : IAppSettingsProvider
	{
		protected Dictionary<string, string> appSettings;

		public string GetAppSetting(string key)
		{
			return appSettings.TryGetValue(key, out var value) ? value : null;
		}

		public bool TrySetConfig(string key, string value)
		{
			if (appSettings.ContainsKey(key))
			{
				appSettings[key] = value;
				this.SetConfig(key, value);

				return true;
			}

			return false;
		}

		protected abstract void SetConfig(string key, string value);
	}
}
