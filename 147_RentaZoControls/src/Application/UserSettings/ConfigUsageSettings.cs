/*
 * Keeps per-configuration usage records in one lazily loaded instance, saved as XML under the
 * user's application-data folder. IncreaseConfigUsage adds or updates a ConfigUsageHolder keyed by
 * the configuration GUID. The query methods group and rank configurations by their most recent
 * use. Changes are persisted only when Save is called.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml.Serialization;
using Bridarix.Utils;
using Bridarix.Utils.Application;
using RentaZo.Common;
using RentaZo.Controls.Application.UserSettings;
using DesignHelper = RentaZo.Common.DesignHelper;

namespace RentaZo.Controls.Application.UserSettings;

public class ConfigUsageSettings
{
	private static ConfigUsageSettings instance;

	private static readonly object syncRoot = new object();

	public RentaZo.Common.SerializableDictionary<Guid, ConfigUsageHolder> ConfigUsageList = new RentaZo.Common.SerializableDictionary<Guid, ConfigUsageHolder>();

	[XmlAnyElement]
	public System.Xml.XmlElement[] __forwardCompatibleElements;

	public static ConfigUsageSettings Instance
	{
		get
		{
			if (instance == null)
			{
				lock (syncRoot)
				{
					if (instance == null)
					{
						instance = createInstance();
					}
				}
			}
			return instance;
		}
	}

	private static ConfigUsageSettings createInstance()
	{
		ConfigUsageSettings configUsageSettings = load();
		if (configUsageSettings == null)
		{
			configUsageSettings = new ConfigUsageSettings();
		}
		return configUsageSettings;
	}

	/// <summary>
	/// Returns null only when the file does not exist, and createInstance turns that into an empty
	/// instance. In the designer no file is touched.
	/// </summary>
	private static ConfigUsageSettings load()
	{
		if (DesignHelper.IsDesigning())
		{
			return new ConfigUsageSettings();
		}
		if (SafeSaveLoadFileStream.FileExists(ConfigPath))
		{
			return SerializationHelper.DeserializeXMLFallbackToDefaultOnError<ConfigUsageSettings>(ConfigPath, true);
		}
		return null;
	}

	/// <summary>
	/// Does nothing in the designer. A failure to write is passed to the application's exception
	/// handler rather than thrown to the caller.
	/// </summary>
	public void Save()
	{
		if (!DesignHelper.IsDesigning())
		{
			try
			{
				SerializationHelper.SerializeXML(this, ConfigPath);
			}
			catch (Exception exc)
			{
				global::Bridarix.Utils.Application.ExceptionHandler.Instance.ProcessExceptionWithResId(exc, "Common.UserApplicationData.saveUserAppData", true);
			}
		}
	}

	public static string ConfigPath => Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\" + AppDefines.ClientAppDirName + "\\Preferences-configusage.xml";

	public void IncreaseConfigUsage(Guid configResourceGuid, string configUrl, string filterName)
	{
		// Locking the dictionary serialises updates; not every reader below takes the lock.
		lock (ConfigUsageList)
		{
			if (!ConfigUsageList.ContainsKey(configResourceGuid))
			{
				ConfigUsageList.Add(configResourceGuid, new ConfigUsageHolder(configResourceGuid, configUrl, filterName));
			}
			else if (ConfigUsageList[configResourceGuid].ConfigUrl != null && !Defines.IsMyComputerUrl(ConfigUsageList[configResourceGuid].ConfigUrl) && (configUrl == null || Defines.IsMyComputerUrl(configUrl)))
			{
				// A stored remote URL is replaced by a null or my-computer URL, never the other
				// way round, and an existing null URL is kept. FilterName is set only when the
				// entry is created.
				ConfigUsageList[configResourceGuid].ConfigUrl = configUrl;
			}
			ConfigUsageList[configResourceGuid].AddUsageWithCurrentUTCTime();
		}
	}

	/// <summary>
	/// Groups the GUIDs of entries whose URL equals serverUrl by FilterName, with each list ordered
	/// most recent first. Returns an empty dictionary when no entry matches.
	/// </summary>
	public Dictionary<string, List<Guid>> GetRecentlyUsedRemoteConfigs(string serverUrl)
	{
		Dictionary<string, List<Guid>> dictionary = new Dictionary<string, List<Guid>>();
		lock (ConfigUsageList)
		foreach (ConfigUsageHolder value in ConfigUsageList.Values)
		{
			if (value.ConfigUrl != null && value.ConfigUrl == serverUrl)
			{
				if (!dictionary.ContainsKey(value.FilterName))
				{
					dictionary.Add(value.FilterName, new List<Guid>());
				}
				dictionary[value.FilterName].Add(value.ConfigGuid);
			}
		}
		foreach (KeyValuePair<string, List<Guid>> item in dictionary)
		{
			item.Value.Sort(delegate(Guid guid1, Guid guid2)
			{
				return orderByLastUsage(guid1, guid2);
			});
		}
		return dictionary;
	}

	private int orderByLastUsage(Guid guid1, Guid guid2)
	{
		if (ConfigUsageList[guid1].LastUsage > ConfigUsageList[guid2].LastUsage)
		{
			return -1;
		}
		return 1;
	}

	/// <summary>
	/// Ranks by LastUsage, not by usage counts. GUIDs without a record are dropped, the rest are
	/// sorted most recent first, and at most the requested number is returned, so five known GUIDs
	/// with the default 3 give the three latest.
	/// </summary>
	public List<Guid> SelectMostUsedConfigsFromList(List<Guid> configGuidList, int maxNumberOfMostUsedConfigsNeeded = 3)
	{
		List<Guid> list = new List<Guid>();
		foreach (Guid configGuid in configGuidList)
		{
			if (ConfigUsageList.ContainsKey(configGuid))
			{
				list.Add(configGuid);
			}
		}
		list.Sort(delegate(Guid guid1, Guid guid2)
		{
			return orderByLastUsage(guid1, guid2);
		});
		return list.GetRange(0, Math.Min(list.Count, maxNumberOfMostUsedConfigsNeeded));
	}
}
