/*
 * Serializable pair of plug-in setting strings, general and secure, both fixed after construction.
 */
using System;

namespace RentaZo.MTInterfaces
{
	[Serializable]
	public class PluginSettings
	{
		public readonly string GeneralSettings;
		private string secureSettings;

		public string SecureSettings
		{
			get
			{
				// An empty secure string reads back as null, so callers see one "no secure
				// settings" value; the one-argument constructor leaves it null too.
				if (this.secureSettings == "")
				{
					return null;
				}

				return this.secureSettings;
			}

			private set
			{
				this.secureSettings = value;
			}
		}

		public PluginSettings(string generalSettings, string secureSettings)
		{
			this.GeneralSettings = generalSettings;
			this.SecureSettings = secureSettings;
		}

		public PluginSettings(string generalSettings)
		{
			this.GeneralSettings = generalSettings;
		}
	}
}
