using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace RentaZo.TranslationEnvironment.MT
{
    /// <summary>
    /// In no part of the first commit: written from its caller, 210's MTManager (the older global MT manager), which names it
    /// MTEngineCollection; 183's MT.Common.MTEngineCollection (engines as IMTEngine, built from plug-in lists and AIQE
    /// settings) is the current, different collection, so this one has its own name. The engines created for one language
    /// pair (183's MTEngineInfo); the batch or interactive ones are filtered by what their plug-in's director supports, and
    /// the preferred one is the engine of the manager's preferred plug-in.
    /// </summary>
    public class MTEngineInfoCollection : IEnumerable<MTEngineInfo>
    {
        private readonly List<MTEngineInfo> engines;

        public MTEngineInfoCollection(IEnumerable<MTEngineInfo> engines)
        {
            this.engines = new List<MTEngineInfo>(engines);
        }

        /// <summary>
        /// The engine of the manager's preferred plug-in (MTManager.PreferredPluginID); when that plug-in has no engine here,
        /// the first engine; null for an empty collection.
        /// </summary>
        public MTEngineInfo PreferredPlugin
        {
            get
            {
                string preferredId = MTManager.Instance.PreferredPluginID;
                return engines.FirstOrDefault(e => e.PluginID == preferredId) ?? engines.FirstOrDefault();
            }
        }

        /// <summary>The engines whose plug-in supports batch lookup; null when there is none.</summary>
        public MTEngineInfoCollection FilterBatch()
        {
            return filter(e => e.PluginInfo?.Director != null && e.PluginInfo.Director.BatchSupported);
        }

        /// <summary>The engines whose plug-in supports interactive lookup; null when there is none.</summary>
        public MTEngineInfoCollection FilterInteractive()
        {
            return filter(e => e.PluginInfo?.Director != null && e.PluginInfo.Director.InteractiveSupported);
        }

        private MTEngineInfoCollection filter(System.Func<MTEngineInfo, bool> predicate)
        {
            List<MTEngineInfo> selected = engines.Where(predicate).ToList();
            return selected.Count > 0 ? new MTEngineInfoCollection(selected) : null;
        }

        public IEnumerator<MTEngineInfo> GetEnumerator()
        {
            return engines.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
