/*
 * Gathers machine-translation settings resources from the local store and the remote list, keeps
 * those that hold an eTranslationMT plugin entry, and passes their plugin settings to each loaded
 * module that exposes a type whose name ends in GlobalInitializationData. The work runs in two
 * phases. Resources are opened and filtered first, and modules are walked only if at least one
 * resource matched. Every module receives the same nested list built from all matched resources.
 * Errors are logged rather than rethrown: per module inside the loop, and for the whole run in the
 * outer catch.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Bridarix.Utils;
using RentaZo.Common.Framework.Modules;
using RentaZo.Common.ResFx;
using RentaZo.Controls.ResFx;
using RentaZo.MTInterfaces;
using RentaZo.TranslationEnvironment.MT;

namespace RentaZo.Project.LogicAndData
{
    public class MTResourceInitializer
    {
        public static void InitializeMTResource()
        {
            try
            {
                MTSettingsResourceHandler handler = ((MTSettingsResourceHandler)ResourceManager.Instance.GetHandler("MTSettings"));
                List<MTSettingsData> availableMemoMTClouds = new List<MTSettingsData>();
                List<ResourceInfo> remoteResources = ClientResourceManager.Instance.ListRemoteResources("MTSettings");
                List<ResourceInfo> localResources = ResourceManager.Instance.ListResources("MTSettings", new BasicResourceFilterInfo());
                // Union yields the local resources first, then the remote ones that the
                // ResourceInfo equality does not already consider present.
                foreach (ResourceInfo actualResource in localResources.Union(remoteResources))
                {
                    using (ResourceOpeningResult openResult = ClientResourceManager.Instance.OpenResourceSafely(actualResource.Url, "MTSettings", actualResource.Guid))
                    {
                        // A resource that fails to open is skipped without logging, and the using
                        // block disposes the open result once its data has been read.
                        if (!openResult.SuccessfullyOpened) continue;
                        MTSettingsData settingsData = ClientResourceManager.Instance.GetData(actualResource.Url, "MTSettings", actualResource.Guid) as MTSettingsData;
                        if (settingsData.MTSettings.Any(s => s.PluginId == "eTranslationMT")) availableMemoMTClouds.Add(settingsData);
                    }
                }
                // Without a matching resource, no module's initializer is invoked.
                if (availableMemoMTClouds.Count == 0) return;

                List<ModuleInfo> modules = ModuleManager.Instance.ModuleInfos;
                foreach (ModuleInfo module in modules)
                {
                    try
                    {
                        // Only the first type in the module assembly whose name ends this way is
                        // used, and a module without such a type is skipped.
                        Type module_gid = module.Assembly.GetTypes().FirstOrDefault(type => type.Name.EndsWith("GlobalInitializationData"));
                        if (module_gid == null) continue;

                        MethodInfo global_initializer = module_gid.GetMethod("GlobalInitialization");
                        // Each matched resource becomes one inner list holding the converted
                        // settings of every plugin in it, not only the eTranslationMT one, so
                        // resources with 3 and 1 entries give inner lists of 3 and 1.
                        List<List<PluginSettings>> plugins = new List<List<PluginSettings>>(availableMemoMTClouds.Select(mtsd => mtsd.MTSettings.Select(mts => mts.PluginSettings.ToMT()).ToList()));
                        global_initializer.Invoke(module_gid, new object[] { new List<object>() { plugins } });
                    }
                    catch (Exception ex)
                    {
                        // One module's failure is logged and the remaining modules are still
                        // initialized.
                        Log.WriteError("MT resource initialization failed for module " + module.ModuleClassName, ex);
                    }
                }
            }
            catch (Exception ex)
            {
                // Reached when listing, opening or reading the resources throws, which leaves
                // every module uninitialized.
                Log.WriteError("MT resource initialization failed.", ex);
            }
        }
    }
}
