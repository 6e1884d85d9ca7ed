/*
 * Loads every given filter configuration resource once, at construction, into a list of
 * resource/converter pairings, and then answers lookups of pairings by master converter name.
 * Resources that fail to open or throw ResourceCorruptException are skipped silently, as are
 * chained configurations with no chained entries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RentaZo.Common.ResFx;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.Controls.ResFx;
using RentaZo.Common;

namespace RentaZo.DocConverterConfiguration.ResFx
{
    public class ResourceFilterPairingProvider
    {
        private List<ResourceFilterPairing> resourcePairings = new List<ResourceFilterPairing>();

        public ResourceFilterPairingProvider(List<ResourceInfo> resourceInfos)
        {
            foreach (ResourceInfo resInfo in resourceInfos)
            {
                try
                {
                    // The opened resource stays held only while its data is read; continue and
                    // exceptions still dispose it.
                    using (ResourceOpeningResult res = ClientResourceManager.Instance.OpenResourceSafely(resInfo.Url, "FilterConfigs", resInfo.Guid))
                    {
                        if (res.SuccessfullyOpened)
                        {
                            if (resInfo.RemoteInfo != null)
                            {
                                // The synchronous update of a remote resource runs before GetData,
                                // so the data is read after the update.
                                RemoteResourceUpdater.UpdateResourcesSync(new List<ResourceRef>() { new ResourceRef(resInfo) }, "FilterConfigs", true, true);
                            }

                            IDataWithTimestamp configData = ClientResourceManager.Instance.GetData(resInfo.Url, "FilterConfigs", resInfo.Guid);

                            IChainedConfig chained = configData as IChainedConfig;
                            // A chained config with zero entries has no first configuration to
                            // take a master converter name from.
                            if (chained != null && chained.ChaninedConfigCount == 0)
                            {
                                continue;
                            }

                            resourcePairings.Add(new ResourceFilterPairing(configData as DocumentConverterConfigurationBase, resInfo.Name));
                        }
                    }
                }
                catch (ResourceCorruptException)
                {
                }
            }
        }

        /// <summary>
        /// Exact, case-sensitive match on the master converter name, sorted by resource name,
        /// returned as a new list; no match gives an empty list.
        /// </summary>
        internal List<ResourceFilterPairing> GetConfigsCompatibileWithFilter(string converterName)
        {
            return resourcePairings.Where(x => x.MasterConverterName.Equals(converterName)).OrderBy(x => x.ResourceName).ToList();
        }
    }
}
