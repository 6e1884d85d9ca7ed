/*
 * Keeps an in-memory catalog of converter import configurations in five dictionaries (default,
 * local, pinned, remote, custom), each keyed by a Guid generated at registration rather than by
 * the resource's own Guid. The constructor fills the catalog in a fixed sequence: one default
 * config per converter, local resources, recently used remote configs, predefined remote configs,
 * then a background fetch of published remote configs, and finally pinned configs. RegisterConfig
 * is the single entry point that routes a config into a dictionary by its flags and can raise
 * ConfigRegistered with the filter's sorted Guid list. The query methods walk the dictionaries in
 * that same order, and most of them sort so that default configs come before the rest, which are
 * ordered by name. ConfigWrapperHelper collects the Guids that the constructor takes as predefined
 * remote configs.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using RentaZo.Common;
using RentaZo.Common.ResFx;
using RentaZo.Controls.Application.UserSettings;
using RentaZo.Controls.ResFx;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverterFramework.Sdk.ResFx;

namespace RentaZo.DocConverterConfiguration
{
    public class ConfigWrapper
    {
        /// <summary>
        /// Static, so every ConfigWrapper instance shares this one lock when registering. Readers
        /// do not take it; they lock the individual dictionaries instead.
        /// </summary>
        private static readonly object obj = new object();

        // ordering is important so let's not use a sorted dictionary
        private Dictionary<Guid, ImportConfigWithResourceInfo> defaultConfigList = new();
        private Dictionary<Guid, ImportConfigWithResourceInfo> localConfigList = new();
        private Dictionary<Guid, ImportConfigWithResourceInfo> pinnedConfigList = new();
        private Dictionary<Guid, ImportConfigWithResourceInfo> remoteConfigList = new();
        private Dictionary<Guid, ImportConfigWithResourceInfo> customConfigList = new();
        /// <summary>
        /// Holds resource Guids, not dictionary keys, of remote configs loaded during construction.
        /// The predefined and background loads check it so that the same resource is not registered
        /// twice.
        /// </summary>
        private List<Guid> loadedRemoteConfigs = new();
        /// <summary>
        /// A per-instance cache keyed by lower-cased file extension. Files with no extension share
        /// the key "null".
        /// </summary>
        private Dictionary<string, DefaultConverterForItemModel> defaultConverterList = new();

        /// <summary>
        /// Static caches that live for the whole process and are shared by all instances. Each one
        /// is locked on itself.
        /// </summary>
        private static Dictionary<string, string> cachedFilterList = new();
        private static Dictionary<string, Guid> commonUniqueConfigGuidList = new();


        private readonly string serverUrl;

        public int CustomConfigCounter = 0;

        public SortedDictionary<string, IDocumentConverter> DocConverters { get; }

        public event EventHandler<ConfigRegisteredEventArgs> ConfigRegistered;

        /// <summary>
        /// Looks up the localized display name for a converter filter name and caches it. The first
        /// call resolves the converter and reads the "DocConverters." + converter string resource;
        /// later calls for the same name return the cached string.
        /// </summary>
        public static string GetFilterNameFromCachedList(string converterName)
        {
            lock (cachedFilterList)
            {
                if (!cachedFilterList.ContainsKey(converterName))
                {
                    cachedFilterList.Add(converterName, RentaZoResourceManager.Instance.GetString("DocConverters." + DocumentConverterFactoryProvider.Instance.GetConverterByFilterName(converterName).ToString()));
                }

                return cachedFilterList[converterName];
            }
        }

        /// <summary>
        /// Hands out one Guid per name for the lifetime of the process. The first call for "X"
        /// creates a new Guid, and every later call for "X", from any instance, returns that same
        /// Guid.
        /// </summary>
        public static Guid GetCommonUniqueConfigGuid(string name)
        {
            lock (commonUniqueConfigGuidList)
            {
                if (!commonUniqueConfigGuidList.ContainsKey(name))
                {
                    commonUniqueConfigGuidList.Add(name, Guid.NewGuid());
                }

                return commonUniqueConfigGuidList[name];
            }
        }

        /// <summary>
        /// Returns the localized converter name and file type for a file, cached per extension. For
        /// "Report.DOCX" the key is ".docx". A result is cached only when a converter is found, so
        /// an unknown extension returns null and is looked up again on every call.
        /// </summary>
        public DefaultConverterForItemModel GetDefaulConverterInformation(string fullName)
        {
            lock (defaultConverterList)
            {
                var extension = Path.GetExtension(fullName).ToLower(CultureInfo.InvariantCulture);
                if (extension == string.Empty)
                {
                    extension = "null";
                }

                if (defaultConverterList.ContainsKey(extension))
                {
                    return defaultConverterList[extension];
                }
                DefaultConverterForItemModel defConv = null;
                IDocumentConverter converter = DocumentConverterFactoryProvider.Instance.GetConverter(fullName);
                if (converter != null)
                {
                    var converterToTry = new LocalizedConverter(converter);
                    defConv = new DefaultConverterForItemModel(converterToTry.LocalizedName, converterToTry.LocalizedFileType);
                    defaultConverterList.Add(extension, defConv);
                }
                return defConv;
            }
        }

        /// <summary>
        /// Raises ConfigRegistered with the filter name and the Guid list that RegisterConfig
        /// computed while it held the registration lock.
        /// </summary>
        protected virtual void OnConfigRegistered(string filterName, List<Guid> guidList)
        {
            ConfigRegistered?.Invoke(this, new ConfigRegisteredEventArgs(filterName, guidList));
        }

        /// <summary>
        /// Builds the whole catalog. Every step except the background remote fetch runs
        /// synchronously and registers configs with fireEvent false, so no events are raised while
        /// the object is still being constructed.
        /// </summary>
        public ConfigWrapper(string serverUrl, List<Guid> predefinedRemoteConfigs = null)
        {
            this.serverUrl = serverUrl;

            var converters = DocumentConverterFactoryProvider.Instance.GetAllConverters();
            // Keyed by localized display name. Dictionary Add throws if two converters share a
            // display name.
            DocConverters = new SortedDictionary<string, IDocumentConverter>();
            foreach (IDocumentConverter c in converters)
            {
                var filterName = RentaZoResourceManager.Instance.GetString("DocConverters." + c.ToString());
                DocConverters.Add(filterName, c);
                                
                // Chained and composite converters stay listed in DocConverters but get no default
                // config registered.
                if (c.FilterName == "RentaZo.DocConverters.ChainedConverter.ChainedConverter" || c.FilterName == "RentaZo.DocConverters.CompositeConverter.CompositeConverter")
                {
                    continue;
                }

                RegisterConfig(new ImportConfigWithResourceInfo()
                {
                    Config = c.GetDefaultConfiguration(null, null),
                    Name = RentaZoResourceManager.Instance.GetString("ImportConfigRepository.Default"),
                    ConverterName = c.FilterName,
                    FilterName = filterName,
                    IsDefault = true
                }, false);
            }

            loadLocalResources();
            loadMostRecentRemoteConfigs();
            loadPredefinedRemoteConfigs(predefinedRemoteConfigs);
            loadRemoteConfigsAsynchronously();
            loadPinnedConfigs();
        }

        /// <summary>
        /// Drops any config whose FilterName is "Binary resource filter" and whose Config is null;
        /// every other config gets a fresh Guid key. Routing works like this: when neither
        /// IsDefault nor IsRemote is set, the config goes to the custom list if IsCustom is set and
        /// to the local list otherwise. Otherwise IsDefault wins, then IsPinned, and the remote
        /// list takes the rest. As a result, the pinned branch is reached only for configs that are
        /// remote and not default.
        /// </summary>
        public void RegisterConfig(ImportConfigWithResourceInfo configWithResourceInfo, bool fireEvent = true)
        {
            lock (obj)
            {
                if (configWithResourceInfo.FilterName != "Binary resource filter" || (configWithResourceInfo.FilterName == "Binary resource filter" && configWithResourceInfo.Config != null))
                {
                    var guid = Guid.NewGuid();
                    if (!configWithResourceInfo.IsDefault && !configWithResourceInfo.IsRemote)
                    {
                        if (configWithResourceInfo.IsCustom)
                        {
                            customConfigList.Add(guid, configWithResourceInfo);
                        }
                        else
                        {
                            this.localConfigList.Add(guid, configWithResourceInfo);
                        }
                    }
                    else if (configWithResourceInfo.IsDefault)
                    {
                        this.defaultConfigList.Add(guid, configWithResourceInfo);
                    }
                    else if (configWithResourceInfo.IsPinned)
                    {
                        this.pinnedConfigList.Add(guid, configWithResourceInfo);
                    }
                    else
                    {
                        // The remote list also gets its own lock because the background load in
                        // LoadRemoteConfigs adds to it while readers lock it by that object.
                        lock (remoteConfigList)
                        {
                            this.remoteConfigList.Add(guid, configWithResourceInfo);
                        }
                    }

                    if (fireEvent)
                    {
                        // The sorted Guid list is built while the lock is still held, so it
                        // already contains the config that was just added.
                        this.OnConfigRegistered(configWithResourceInfo.FilterName, this.GetSortedGuidListForFilter(configWithResourceInfo.FilterName));
                    }
                }
            }
        }

        /// <summary>
        /// Skips any local config whose converter is not installed. A ResourceMissingException
        /// during wrapping skips only that one config.
        /// </summary>
        private void loadLocalResources()
        {
            var localResourceList = this.listLocalConfigs();
            localResourceList.RemoveAll(config => DocumentConverterFactoryProvider.Instance.GetConverterByFilterName(((FilterConfigResourceInfo)config).FilterName) == null);

            foreach (var localConfig in localResourceList)
            {
                try
                {
                    var configWithResourceInfo = new ImportConfigWithResourceInfo((FilterConfigResourceInfo)localConfig);
                    this.RegisterConfig(configWithResourceInfo, false);
                }
                catch (ResourceMissingException)
                {
                }
            }
        }

        /// <summary>
        /// Sorted by name with a culture-sensitive string comparison so that registration order,
        /// and therefore dictionary insertion order, is stable.
        /// </summary>
        private List<ResourceInfo> listLocalConfigs()
        {
            var retVal = ResourceManager.Instance.ListResources("FilterConfigs", new FilterConfigResourceFilterInfo());
            retVal.Sort((a, b) => string.Compare(a.Name, b.Name));
            return retVal;
        }

        /// <summary>
        /// For each group of recently used remote configs, registers up to three configs that load
        /// successfully. Missing resource infos and failed wraps do not count toward the three; for
        /// example, if the first of five Guids is missing, Guids two to four fill the quota.
        /// </summary>
        private void loadMostRecentRemoteConfigs()
        {
            if (this.serverUrl == "local client")
            {
                return;
            }

            var recentlyUsedRemoteConfigs = ConfigUsageSettings.Instance.GetRecentlyUsedRemoteConfigs(this.serverUrl);

            foreach (KeyValuePair<string, List<Guid>> recentConfig in recentlyUsedRemoteConfigs)
            {
                int loaded = 0;
                foreach (var recentConfigValue in recentConfig.Value)
                {
                    ResourceInfo resourceInfo = ClientResourceManager.Instance.GetResourceInfo(this.serverUrl, "FilterConfigs", recentConfigValue, false);
                    if (resourceInfo == null)
                    {
                        continue;
                    }

                    try
                    {
                        var configWithResourceInfo = new ImportConfigWithResourceInfo((FilterConfigResourceInfo)resourceInfo);
                        this.RegisterConfig(configWithResourceInfo, false);
                        // Records the resource Guid so that the predefined load and the background
                        // load skip this config.
                        loadedRemoteConfigs.Add(resourceInfo.Guid);
                        loaded++;
                    }
                    catch (Exception)
                    {
                    }

                    if (loaded == 3) // we only want 3 configs for now
                    {
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Registers the remote configs named by the caller, skipping any that are already loaded.
        /// Because loadedRemoteConfigs is updated after each success, a Guid that appears twice in
        /// the list is registered only once.
        /// </summary>
        private void loadPredefinedRemoteConfigs(List<Guid> predefinedRemoteConfigs)
        {
            if (this.serverUrl == "local client" || predefinedRemoteConfigs == null)
            {
                return;
            }

            foreach (var predefinedRemoteConfig in predefinedRemoteConfigs)
            {
                if (this.loadedRemoteConfigs.Contains(predefinedRemoteConfig))
                {
                    continue;
                }

                ResourceInfo resourceInfo = ClientResourceManager.Instance.GetResourceInfo(this.serverUrl, "FilterConfigs", predefinedRemoteConfig, false);
                if (resourceInfo == null)
                {
                    continue;
                }

                try
                {
                    var configWithResourceInfo = new ImportConfigWithResourceInfo((FilterConfigResourceInfo)resourceInfo);
                    this.RegisterConfig(configWithResourceInfo, false);
                    loadedRemoteConfigs.Add(resourceInfo.Guid);
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Fire-and-forget: the constructor does not wait for this method, so remote configs keep
        /// arriving after construction and each one raises ConfigRegistered.
        /// </summary>
        private async void loadRemoteConfigsAsynchronously()
        {
            if (this.serverUrl == "local client")
            {
                return;
            }

            await Task.Run(() => { 
                this.LoadRemoteConfigs();
            });
        }

        /// <summary>
        /// Runs on a thread-pool thread. A failure while listing ends the load silently, while a
        /// failure on one config skips only that config. Each config is marked IsRemote and
        /// registered with fireEvent left at true.
        /// </summary>
        void LoadRemoteConfigs()
        {
            try
            {
                var remoteConfigs = this.listRemoteConfigs(this.serverUrl);
                foreach (var remoteConfig in remoteConfigs)
                {
                    if (this.loadedRemoteConfigs.Contains(remoteConfig.Guid))
                    {
                        continue;
                    }

                    try
                    {
                        var configWithResourceInfo = new ImportConfigWithResourceInfo((FilterConfigResourceInfo)remoteConfig) { IsRemote = true };
                        this.RegisterConfig(configWithResourceInfo);
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            catch (Exception)
            {
            }
        }
        
        /// <summary>
        /// Lists only published configs, or only the published config with configGuid when one is
        /// passed. It refreshes their latest properties, tags each one with a RemoteResourceInfo
        /// for url, and sorts the list by name.
        /// </summary>
        private List<ResourceInfo> listRemoteConfigs(string url, Guid? configGuid = null)
        {
            var retVal = ClientResourceManager.Instance.GetServerResourceManagerForBacgroundOps(url).ListResources("FilterConfigs").Where(r => configGuid != null? r.IsPublished && r.Guid == (Guid)configGuid : r.IsPublished).ToList();
            ClientResourceManager.Instance.GetLatestProps(this.serverUrl, "FilterConfigs", retVal.Select(res => res.Guid).ToList());

            foreach (var remConf in retVal)
            {
                remConf.RemoteInfo = new RemoteResourceInfo(url);
            }

            retVal.Sort((a, b) => string.Compare(a.Name, b.Name));
            return retVal;
        }

        /// <summary>
        /// Filters out configs whose converter is not installed, then registers the rest with
        /// IsPinned set. Unlike the local load, a wrapping exception here is not caught and
        /// propagates out of the constructor.
        /// </summary>
        private void loadPinnedConfigs()
        {
            var localResourceList = this.listPinnedConfigs();
            localResourceList.RemoveAll(config => DocumentConverterFactoryProvider.Instance.GetConverterByFilterName(((FilterConfigResourceInfo)config).FilterName) == null);

            foreach (var localConfig in localResourceList)
            {
                var configWithResourceInfo = new ImportConfigWithResourceInfo((FilterConfigResourceInfo)localConfig) { IsPinned = true };
                this.RegisterConfig(configWithResourceInfo, false);
            }
        }

        /// <summary>
        /// Uses the client resource manager's remote-resource listing, sorted by name like the
        /// other lists.
        /// </summary>
        private List<ResourceInfo> listPinnedConfigs()
        {
            ClientResourceManager resManager = ClientResourceManager.Instance;
            var retVal = resManager.ListRemoteResources("FilterConfigs");
            retVal.Sort((a, b) => string.Compare(a.Name, b.Name));
            return retVal;
        }

        /// <summary>
        /// Looks up a catalog key (not a resource Guid) in default, local, pinned, remote, then
        /// custom order. It throws when no dictionary holds the key, which the sorting comparers
        /// rely on never happening for keys taken from the catalog.
        /// </summary>
        public ImportConfigWithResourceInfo GetConfigByGuid(Guid guid)
        {
            if (defaultConfigList.ContainsKey(guid))
            {
                return defaultConfigList[guid];
            }
            else if (localConfigList.ContainsKey(guid))
            {
                return localConfigList[guid];
            }
            else if (pinnedConfigList.ContainsKey(guid))
            {
                return pinnedConfigList[guid];
            }
            else if (remoteConfigList.ContainsKey(guid))
            {
                return remoteConfigList[guid];
            }
            else if (customConfigList.ContainsKey(guid))
            {
                return customConfigList[guid];
            }
            else
            {
                throw new Exception("Config not found!");
            }
        }

        /// <summary>
        /// Groups catalog keys by display FilterName across all five dictionaries, then sorts each
        /// group with getConfigOrder. Groups appear in the order their filter names are first seen.
        /// </summary>
        public Dictionary<string, List<Guid>> GetSortedConfigGuidsGroupedByFilterNames()
        {
            Dictionary<string, List<Guid>> groupedList = new();
            getConfigGuidsGroupedByFilterNames(groupedList, this.defaultConfigList);
            getConfigGuidsGroupedByFilterNames(groupedList, this.localConfigList);
            getConfigGuidsGroupedByFilterNames(groupedList, this.pinnedConfigList);
            getConfigGuidsGroupedByFilterNames(groupedList, this.remoteConfigList);
            getConfigGuidsGroupedByFilterNames(groupedList, this.customConfigList);

            foreach (var guidList in groupedList.Values)
            {
                guidList.Sort((guid1, guid2) => this.getConfigOrder(this.GetConfigByGuid(guid1), this.GetConfigByGuid(guid2)));
            }
            return groupedList;
        }

        /// <summary>
        /// Repeats the binary-filter rule from RegisterConfig, so that filter's configs with a null
        /// Config are left out of the groups.
        /// </summary>
        private void getConfigGuidsGroupedByFilterNames(Dictionary<string, List<Guid>> groupedList, Dictionary<Guid, ImportConfigWithResourceInfo> configList)
        {
            lock (configList)
            {
                foreach (var configWithResourceInfo in configList)
                {
                    if (configWithResourceInfo.Value.FilterName != "Binary resource filter" || (configWithResourceInfo.Value.FilterName == "Binary resource filter" && configWithResourceInfo.Value.Config != null))
                    {
                        if (!groupedList.ContainsKey(configWithResourceInfo.Value.FilterName))
                        {
                            groupedList.Add(configWithResourceInfo.Value.FilterName, new List<Guid>());
                        }

                        groupedList[configWithResourceInfo.Value.FilterName].Add(configWithResourceInfo.Key);
                    }
                }
            }
        }

        /// <summary>
        /// Same grouping as the Guid version but returns the config objects themselves. It relies
        /// on RegisterConfig having already dropped binary-filter configs with no Config.
        /// </summary>
        public Dictionary<string, List<ImportConfigWithResourceInfo>> GetSortedImportConfigWithResourceInfoGroupedByFilterNames()
        {
            Dictionary<string, List<ImportConfigWithResourceInfo>> groupedList = new();
            getImportConfigWithResourceInfoGroupedByFilterNames(groupedList, this.defaultConfigList);
            getImportConfigWithResourceInfoGroupedByFilterNames(groupedList, this.localConfigList);
            getImportConfigWithResourceInfoGroupedByFilterNames(groupedList, this.pinnedConfigList);
            getImportConfigWithResourceInfoGroupedByFilterNames(groupedList, this.remoteConfigList);
            getImportConfigWithResourceInfoGroupedByFilterNames(groupedList, this.customConfigList);

            foreach (var importConfigWithResourceInfo in groupedList.Values)
            {
                importConfigWithResourceInfo.Sort((config1, config2) => this.getConfigOrder(config1, config2));
            }
            return groupedList;
        }

        private void getImportConfigWithResourceInfoGroupedByFilterNames(Dictionary<string, List<ImportConfigWithResourceInfo>> groupedList, Dictionary<Guid, ImportConfigWithResourceInfo> configList)
        {
            lock (configList)
            {
                foreach (var configWithResourceInfo in configList)
                {
                    if (!groupedList.ContainsKey(configWithResourceInfo.Value.FilterName))
                    {
                        groupedList.Add(configWithResourceInfo.Value.FilterName, new List<ImportConfigWithResourceInfo>());
                    }

                    groupedList[configWithResourceInfo.Value.FilterName].Add(configWithResourceInfo.Value);
                }
            }
        }

        /// <summary>
        /// Finds the catalog entry whose resource matches resourceGuid by searching local, pinned,
        /// remote, then custom; default configs are not searched. When nothing matches it returns
        /// the pair (Guid.Empty, null), so callers test Value for null.
        /// </summary>
        public KeyValuePair<Guid, ImportConfigWithResourceInfo> GetConfigByResourceGuid(Guid resourceGuid)
        {
            var result = getConfigByResourceId(resourceGuid, localConfigList);
            if (result.Value == null)
            {
                result = getConfigByResourceId(resourceGuid, pinnedConfigList);
            }

            if (result.Value == null)
            {
                result = getConfigByResourceId(resourceGuid, remoteConfigList);
            }

            if (result.Value == null)
            {
                result = getConfigByResourceId(resourceGuid, customConfigList);
            }

            return result;
        }

        /// <summary>
        /// Returns the first matching entry in insertion order, using the config's own
        /// IsResourceInfoGuidMatch test.
        /// </summary>
        private KeyValuePair<Guid, ImportConfigWithResourceInfo> getConfigByResourceId(Guid resourceGuid, Dictionary<Guid, ImportConfigWithResourceInfo> configList)
        {
            lock (configList)
            {
                foreach (var configWithResourceInfo in configList)
                {
                    if (configWithResourceInfo.Value.IsResourceInfoGuidMatch(resourceGuid))
                    {
                        return configWithResourceInfo;
                    }
                }
            }

            return new KeyValuePair<Guid, ImportConfigWithResourceInfo>(Guid.Empty, null);
        }

        /// <summary>
        /// Translates a converter filter name into its localized display name, then returns the key
        /// of the first default config with that FilterName, or Guid.Empty. It throws if no
        /// converter exists for filterName, because ToString is called on the lookup result.
        /// </summary>
        public Guid GetDefaultConfigGuidForFilter(string filterName)
        {
            var filterDisplayName = RentaZoResourceManager.Instance.GetString("DocConverters." + DocumentConverterFactoryProvider.Instance.GetConverterByFilterName(filterName).ToString());
            foreach (var configWithResourceInfo in defaultConfigList)
            {
                if (configWithResourceInfo.Value.FilterName == filterDisplayName)
                {
                    return configWithResourceInfo.Key;
                }
            }

            return Guid.Empty;
        }

        /// <summary>
        /// Same lookup as GetDefaultConfigGuidForFilter but returns the config itself, or null when
        /// no default matches.
        /// </summary>
        public ImportConfigWithResourceInfo GetDefaultConfigForFilter(string filterName)
        {
            var filterDisplayName = RentaZoResourceManager.Instance.GetString("DocConverters." + DocumentConverterFactoryProvider.Instance.GetConverterByFilterName(filterName).ToString());
            foreach (var configWithResourceInfo in defaultConfigList)
            {
                if (configWithResourceInfo.Value.FilterName == filterDisplayName)
                {
                    return configWithResourceInfo.Value;
                }
            }

            return null;
        }

        /// <summary>
        /// Matches configs on ConverterName, so filterName here is the converter's internal filter
        /// name. It then sorts the results with defaults first and the rest by name.
        /// </summary>
        public List<ImportConfigWithResourceInfo> GetSortedConfigListForFilter(string filterName)
        {
            var resultList = new List<ImportConfigWithResourceInfo>();
            addConfigsForFilter(filterName, this.defaultConfigList, resultList);
            addConfigsForFilter(filterName, this.localConfigList, resultList);
            addConfigsForFilter(filterName, this.pinnedConfigList, resultList);
            addConfigsForFilter(filterName, this.remoteConfigList, resultList);
            addConfigsForFilter(filterName, this.customConfigList, resultList);
            resultList.Sort((conf1, conf2) => this.getConfigOrder(conf1, conf2));
            return resultList;
        }

        /// <summary>
        /// Matches configs on FilterName, the localized display name, which differs from the key
        /// used by GetSortedConfigListForFilter. RegisterConfig passes a config's FilterName here.
        /// </summary>
        public List<Guid> GetSortedGuidListForFilter(string filterName)
        {
            var resultList = new List<Guid>();
            addGuidsForFilter(filterName, this.defaultConfigList, resultList);
            addGuidsForFilter(filterName, this.localConfigList, resultList);
            addGuidsForFilter(filterName, this.pinnedConfigList, resultList);
            addGuidsForFilter(filterName, this.remoteConfigList, resultList);
            addGuidsForFilter(filterName, this.customConfigList, resultList);
            resultList.Sort((guid1, guid2) => this.getConfigOrder(this.GetConfigByGuid(guid1), this.GetConfigByGuid(guid2)));
            return resultList;
        }

        /// <summary>
        /// Comparer used by every sort in this class. Default vs "Alpha" gives -1 and "Alpha" vs
        /// default gives 1. Otherwise culture-sensitive name order applies, so "Alpha" vs "Beta"
        /// gives a negative value.
        /// </summary>
        private int getConfigOrder(ImportConfigWithResourceInfo config1, ImportConfigWithResourceInfo config2)
        {
            // default is always first
            if (config1.IsDefault)
            {
                return -1;
            }

            if (config2.IsDefault)
            {
                return 1;
            }

            // otherwise compare names
            return config1.Name.CompareTo(config2.Name);
        }

        /// <summary>
        /// Locks the source dictionary so that the background remote load cannot add to it during
        /// enumeration, and appends matches in insertion order.
        /// </summary>
        private void addConfigsForFilter(string filterName, Dictionary<Guid, ImportConfigWithResourceInfo> from, List<ImportConfigWithResourceInfo> to)
        {
            lock (from)
            {
                foreach (var configWithResourceInfo in from)
                {
                    if (configWithResourceInfo.Value.ConverterName == filterName)
                    {
                        to.Add(configWithResourceInfo.Value);
                    }
                }
            }
        }

        /// <summary>
        /// Locks the source dictionary and collects the catalog keys whose display FilterName
        /// equals filterName.
        /// </summary>
        private void addGuidsForFilter(string filterName, Dictionary<Guid, ImportConfigWithResourceInfo> from, List<Guid> to)
        {
            lock (from)
            {
                foreach (var configWithResourceInfo in from)
                {
                    if (configWithResourceInfo.Value.FilterName == filterName)
                    {
                        to.Add(configWithResourceInfo.Key);
                    }
                }
            }
        }

        /// <summary>
        /// Reports whether a config with the same converter filter name and the same remote flag
        /// already uses configName as its resource name. The check reads the resource info's Name,
        /// not the wrapper's Name. The lock on the remote list covers the whole loop over all five
        /// dictionaries.
        /// </summary>
        public bool ConfigNameTaken(string filterName, string configName, bool isRemote)
        {
            lock (remoteConfigList)
            foreach (var configWithResourceInfo in defaultConfigList.Concat(localConfigList).Concat(pinnedConfigList).Concat(remoteConfigList).Concat(customConfigList))
            {
                if (configWithResourceInfo.Value.ConverterName != filterName || configWithResourceInfo.Value.IsRemote != isRemote)
                {
                    continue;
                }

                if (configWithResourceInfo.Value.GetResourceInfo().Name == configName)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Finds the existing entry by the new config's resource Guid and copies only its Config
        /// across. The old object keeps its catalog key and every other property, and it is the
        /// object returned. It throws InvalidProgramException when no non-default entry has that
        /// resource.
        /// </summary>
        public ImportConfigWithResourceInfo ReplaceConfig(ImportConfigWithResourceInfo config)
        {
            var oldConfig = this.GetConfigByResourceGuid(config.GetResourceInfo().Guid).Value;
            if (oldConfig == null)
            {
                throw new InvalidProgramException("2 x 2 = 5");
            }

            oldConfig.Config = config.Config;
            return oldConfig;
        }

        /// <summary>
        /// True if any local, pinned, remote or custom config wraps a resource with this Guid;
        /// default configs are not checked.
        /// </summary>
        public bool ContainsResourceGuid(Guid resourceGuid)
        {
            lock (remoteConfigList)
            {
                return this.localConfigList.Any(conf => conf.Value.GetResourceInfo().Guid == resourceGuid) ||
                       this.pinnedConfigList.Any(conf => conf.Value.GetResourceInfo().Guid == resourceGuid) ||
                       this.remoteConfigList.Any(conf => conf.Value.GetResourceInfo().Guid == resourceGuid) ||
                       this.customConfigList.Any(conf => conf.Value.GetResourceInfo().Guid == resourceGuid);
            }
        }

        /// <summary>
        /// Returns the key of the first custom config with this wrapper Name, in insertion order,
        /// or Guid.Empty when none matches.
        /// </summary>
        public Guid GetCustomConfigByName(string customName)
        {
            foreach (var customConfig in this.customConfigList)
            {
                if (customConfig.Value.Name == customName)
                {
                    return customConfig.Key;
                }
            }

            return Guid.Empty;
        }

        /// <summary>
        /// Same name match as GetCustomConfigByName, reduced to a yes or no answer.
        /// </summary>
        public bool ContainsCustomConfig(string customName)
        {
            foreach (var customConfig in this.customConfigList)
            {
                if (customConfig.Value.Name == customName)
                {
                    return true;
                }
            }

            return false;
        }

        
    }

    /// <summary>
    /// Builds the predefined remote Guid list that the ConfigWrapper constructor accepts.
    /// </summary>
    public class ConfigWrapperHelper
    {
        /// <summary>
        /// Takes the metadata Guid of each import task whose metadata URL equals serverUrl. Tasks
        /// with no options or no metadata are skipped, and duplicate Guids are kept. For "local
        /// client" it returns an empty list without reading the tasks.
        /// </summary>
        public static List<Guid> GetPreDefinedRemoteConfigGuids(string serverUrl, IEnumerable<ImportTask> importTasks)
        {
            var preDefinedConfigs = new List<Guid>();
            if (serverUrl == "local client")
            {
                return preDefinedConfigs;
            }

            foreach (var task in importTasks)
            {
                if (task.ImportOptions?.ImportMetaData?.Url == serverUrl)
                {
                    preDefinedConfigs.Add(task.ImportOptions.ImportMetaData.Guid);
                }
            }

            return preDefinedConfigs;
        }
    }
    

}
