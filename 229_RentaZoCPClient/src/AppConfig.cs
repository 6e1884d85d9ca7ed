using System;
using System.IO;
using System.Xml.Serialization;

namespace RentaZo.CP.Client
{
	/// <summary>
	/// The client's own settings, kept as XML in AppDefines.AppConfigFileName under the shared
	/// data folder. A missing or unreadable file gives the defaults.
	/// Written from its callers (EventLogControl); no part holds it.
	/// </summary>
	public class AppConfig
	{
		private static AppConfig instance;

		public static AppConfig Instance
		{
			get
			{
				if (instance == null)
					instance = load();
				return instance;
			}
		}

		private static string configPath
		{
			get { return Path.Combine(AppDefines.AppDataBasePath, AppDefines.AppConfigFileName); }
		}

		/// <summary>
		/// Rows the event log shows at most; the log control's limit box accepts 10 to 1,000,000.
		/// </summary>
		public int MaxLogEntries = 1000;

		private static AppConfig load()
		{
			try
			{
				if (File.Exists(configPath))
				{
					using (FileStream fs = File.OpenRead(configPath))
					{
						AppConfig config = (AppConfig)new XmlSerializer(typeof(AppConfig)).Deserialize(fs);
						if (config != null)
							return config;
					}
				}
			}
			catch (InvalidOperationException)
			{
				// An unreadable file gives the defaults.
			}
			catch (IOException)
			{
			}
			catch (UnauthorizedAccessException)
			{
			}
			return new AppConfig();
		}
	}
}
