using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

using RentaZo.Addins.Common.Framework;
using RentaZo.Common.Framework.Modules;
using RentaZo.MTInterfaces;

using Bridarix.Utils;
using IModule = RentaZo.Addins.Common.Framework.IModule;

namespace RentaZo.TranslationEnvironment.MT.Common
{
    /// <summary>
    /// Helper class for managing existing MT plugins.
    /// </summary>
    public abstract class MTRegistryBase
    {
        /// <summary>
        /// Returns with the current environment class to be used with MT plugins.
        /// </summary>
        /// <returns></returns>
        public abstract IEnvironment GetMTEnvironment();

        /// <summary>
        /// Enumerates the registered - and compatible - pluings.
        /// Plugins are filtered by the given predicate, usually by language directions they support.
        /// </summary>
        /// <param name="predicate">Predicate to use for filtering returned plugins</param>
        /// <returns></returns>
        public IEnumerable<IMTPlugin> GetPlugins(Func<IMTPlugin, bool> predicate = null)
        {
            // The list is returned even when module enumeration fails, so callers always get a
            // non-null, possibly empty, sequence.
            List<IMTPlugin> mtPlugins = new List<IMTPlugin>();

            /// Getting LTExternal modules from Module manager
            IEnumerable<IModule> translationsModules;
            try
            {
                translationsModules = ModuleManager.Instance.GetModules(null);
            }
            catch (Exception ex)
            {
                // MEMQMT-34: ModuleManager.Instance.GetModules can throw (e.g. XPath
                // failures against a MT plugin's public metadata). Catching here keeps
                // the Translator Settings window from crashing and lets the caller
                // render an empty plugin list instead.
                Log.WriteWarning("MT GetPlugins: ModuleManager.GetModules failed, returning empty plugin list. Exception: " + ex.Message);
                return mtPlugins;
            }

            // Modules that cannot be turned into a plugin come back as null from tryParsePlugin
            // and are dropped here, so one bad module never stops the loop.
            foreach (IModule module in translationsModules)
            {
                var plugin = tryParsePlugin(module);
                if (plugin != null)
                {                
                    // A null predicate accepts every plugin; the predicate runs before
                    // SetEnvironment, so rejected plugins are never given an environment.
                    if (predicate == null || predicate(plugin))
                    {
                        // MEMQMT-34: SetEnvironment stores the environment into
                        // plugin-specific static config slots and a typical
                        // implementation fires InitializeData which can throw
                        // (missing bundled thesaurus, missing language resource,
                        // ...). Skip the plugin instead of aborting the loop.
                        try
                        {
                            // GetMTEnvironment is called once per accepted plugin, and the plugin
                            // is added only after SetEnvironment succeeds, so a plugin that throws
                            // here is never returned.
                            plugin.SetEnvironment(this.GetMTEnvironment());
                            mtPlugins.Add(plugin);
                        }
                        catch (Exception ex)
                        {
                            Log.WriteWarning("MT GetPlugins: SetEnvironment failed for plugin '"
                                             + plugin.FriendlyName + "', plugin will be skipped. Exception: " + ex.Message);
                        }
                    }
                }              
            }

            return mtPlugins;
        }

        /// <summary>
        /// Returns the icon for the plugin with the given id. 
        /// </summary>
        /// <param name="pluginID">The id of the plugin whose icon to query.</param>
        /// <returns>An image or null if the plugin is not found.</returns>
        public Image GetPluginIcon(String pluginID)
        {
            try
            {
                // Every call re-runs GetPlugins, which sets the environment on every plugin again;
                // the first plugin with a matching ID wins, and a missing ID or any failure gives
                // null.
                return GetPlugins().FirstOrDefault(p => p.PluginID == pluginID)?.Icon;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Returns the friendly name for the plugin with the provided id. The friendly name 
        /// of the plugin will be visible in the UI.
        /// </summary>
        /// <param name="pluginId">The id of the mt plugin.</param>
        /// <returns>The friendly name of the provided mt plugin.</returns>
        public string GetPluginFriendlyName(string pluginId)
        {
            try
            {
                // This does the same lookup as GetPluginIcon and has the same cost, so an unknown
                // ID or any failure also gives null.
                return GetPlugins().FirstOrDefault(p => p.PluginID == pluginId)?.FriendlyName;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Returns moduleinfo object by plugin id. The moduleinfo object contains information about  
        /// MT plugin dll path. This method returns null if the id cannot be found.
        /// </summary>
        /// <param name="pluginID">The id of the mt plugin.</param>
        /// <returns>Moduleinfo associated to the MT plugin id.</returns>
        public ModuleInfo GetPluginModuleInfo(string pluginID)
        {
            try
            {
                // This relies on Modules and ModuleInfos sharing the same index order, because the
                // info is read at the index where the module matched.
                for (var index = 0; index < ModuleManager.Instance.Modules.Count; index++)
                {
                    // Equals is called on the plugin's ID, so a plugin with a null PluginID
                    // throws, and the catch below turns that into a null result.
                    if (ModuleManager.Instance.Modules[index] is IPluginDirectorCommon mtPlugin &&
                        mtPlugin.PluginID.Equals(pluginID))
                    {
                        return ModuleManager.Instance.ModuleInfos[index];
                    }
                }
            }
            catch
            {
                // ignored
            }

            return null;
        }

        /// <summary>
        /// Tries to find a non-special plugin based on its id, and create that plugin if it can be found.
        /// </summary>
        /// <param name="pluginID"></param>
        /// <returns></returns>
        public IMTPlugin TryParsePluginByPluginID(string pluginID)
        {
            IModule module = null; /* we search for fitting item */
            try
            {
                // The loop does not stop at the first match, so when several modules share an ID
                // the last one is used.
                for (var i = 0; i < ModuleManager.Instance.Modules.Count; i++)
                {
                    var m = ModuleManager.Instance.Modules[i];
                    if (m is IPluginDirectorCommon mtPlugin && mtPlugin.PluginID.Equals(pluginID))
                    {
                        module = m;
                    }
                }
            }
            catch
            {
                // ignored
            }

            // A module is also left null when enumeration throws before any match, so both cases
            // return null.
            if (module == null)
            {
                // can not find the correct module
                return null;
            }
            else
            {
                // found, so we try to create the plugin
                return this.tryParsePlugin(module);
            }
        }

        // Utility function for parsing a plugin
        private IMTPlugin tryParsePlugin(IModule module)
        {
            IMTPlugin plugin = null;

            try
            {
                // A module that implements both interfaces is created twice, and the
                // IPluginDirector2 result replaces the first one.
                if (module is IPluginDirector)
                    plugin = MTPluginFactory.Create(module as IPluginDirector);
                if (module is IPluginDirector2) // PS-23: support IPluginDirector2 plugins without extending old IPluginDirector interface
                    plugin = MTPluginFactory.Create(module as IPluginDirector2);
            }
            catch
            {
                // A failed creation is logged and gives null, which callers treat as "not a
                // plugin".
                Log.WriteWarning($"Failed to create plugin from the module: {module.GetType()}");
                ;// Module cannot implement interface
            }

            return plugin;
        }
    }


}
