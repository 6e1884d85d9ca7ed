/*
 * Reads and stores proxy settings as an XML file under the machine-wide application data folder.
 * When a read yields null, default settings are created and written back. In the designer, both
 * methods skip the file.
 */
using Bridarix.Utils;
using Bridarix.Utils.Net.Proxy;
using RentaZo.Activator.Common;
using RentaZo.Common;
using System;
using DesignHelper = RentaZo.Common.DesignHelper;

namespace RentaZo.Controls.Application.GlobalSettings
{
	public class RentazoClientProxySettingsSource : IProxySettingsSource
	{
		private static readonly string configPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\" + AppDefines.ClientAppDirName + @"\Preferences-proxy.xml";

		public ProxySettings GetCurrentSettings()
		{
			if (DesignHelper.IsDesigning()) return ProxySettings.CreateDefault();

			ProxySettings settings = SerializationHelper.DeserializeXMLFallbackToDefaultOnError<ProxySettings>(configPath, true);
			// Only a null result is replaced and saved, so the next read finds a file.
			if (settings == null)
			{
				settings = ProxySettings.CreateDefault();
				SetCurrentSettings(settings);
			}

			return settings;
		}

		public void SetCurrentSettings(ProxySettings proxySettings)
		{
			if (DesignHelper.IsDesigning()) return;
			SerializationHelper.SerializeXML(proxySettings, configPath);
		}
	}
}
