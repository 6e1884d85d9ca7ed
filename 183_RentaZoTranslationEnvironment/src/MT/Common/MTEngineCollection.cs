using RentaZo.Common;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RentaZo.TranslationEnvironment.MT.Common
{
    /// <summary>
    /// Contains all the configured MT engines and selects the engines used for
    /// batch, interactive, rich, match patch and adaptive lookups.
    /// </summary>
    public class MTEngineCollection : IEnumerable<IMTEngine>, IDisposable
    {
        #region Variables

        private readonly List<SessionCountingIMTEngineWrapper> engineInfoList;
        private readonly List<string> preTranslatePluginIdList;
        private readonly string matchPatchPluginId;
        private readonly string adaptiveMTPluginId;
        private readonly Dictionary<AIQEProviders, AIQEProviderSettings> aIQEProviderWithConfig;
        #endregion

        #region Constructors

        public MTEngineCollection(IEnumerable<IMTEngine> engineInfos, List<string> preTranslatePluginIdList, Dictionary<AIQEProviders, AIQEProviderSettings> aIQEProviders, string matchPatchPluginId, string adaptiveMTPluginId)
        {
            engineInfoList = new List<SessionCountingIMTEngineWrapper>(engineInfos.Select(item => new SessionCountingIMTEngineWrapper(item)));
            this.preTranslatePluginIdList = preTranslatePluginIdList;
            this.aIQEProviderWithConfig = aIQEProviders;
            this.matchPatchPluginId = matchPatchPluginId;
            this.adaptiveMTPluginId = adaptiveMTPluginId;
        }

        #endregion

        /// <summary>
        /// Gets the engine instances stored in the collection.
        /// </summary>
        public List<IMTEngine> EngineInfos
        {
            get
            {
                return engineInfoList.Select(item => item.Engine).ToList();
            }
        }

        /// <summary>
        /// Getting engine information with index.
        /// </summary>
        /// <param name="index">Index of list.</param>
        /// <returns>Engine informations stored on index.</returns>
        public IMTEngine this[int index]
        {
            get { return engineInfoList[index].Engine; }
        }

        #region Class Methods

        /// <summary>
        /// Getting the current batch lookup engine.
        /// </summary>
        /// <returns>Batch lookup engine instance in MTEngineCollection.</returns>
        public IMTEngine BatchLookupEngine(String selectedPluginId = null)
        {
            return EngineInfos.SingleOrDefault(e => e.Plugin.PluginID.Equals(selectedPluginId == null
                                                ? preTranslatePluginIdList.FirstOrDefault() : selectedPluginId)
                                                && e.Plugin.BatchLookupSupported);
        }

        /// <summary>
        /// Gets the engines of the given (or the pre-translation) plugins that support batch lookup.
        /// </summary>
        /// <returns>Batch lookup engines.</returns>
        public List<SessionCountingIMTEngineWrapper> BatchLookupEngine(List<String> selectedPluginIdList = null)
        {
            List<String> preTransPlugins = selectedPluginIdList == null ?preTranslatePluginIdList : selectedPluginIdList;

            return engineInfoList.Where(e => preTransPlugins.Contains(e.Engine.Plugin.PluginID)
                                                && e.Engine.Plugin.BatchLookupSupported).ToList();
        }

        /// <summary>
        /// Gets the engines of the given plugins that support interactive lookup.
        /// </summary>
        /// <returns>Interactive lookup engines, or null if no plugin list is given.</returns>
        public List<SessionCountingIMTEngineWrapper> InteractiveLookupEngine(List<String> pluginIdList = null)
        {
            if (pluginIdList != null)
            {
                return engineInfoList.Where(e => pluginIdList.Contains(e.Engine.Plugin.PluginID)
                                                && e.Engine.Plugin.InteractiveLookupSupported).ToList();
            }
            return null;
        }

        public Dictionary<AIQEProviders, AIQEProviderSettings> GetAIQEProviders()
        {
            return this.aIQEProviderWithConfig;
        }

        /// <summary>
        /// Gets the match patch MT engine. 
        /// </summary>
        public IMTEngine MatchPatchEngine()
        {
            return EngineInfos.SingleOrDefault(e => e.Plugin.PluginID.Equals(this.matchPatchPluginId));
        }

        public IMTEngine AdaptiveMTEngine()
        {
            return EngineInfos.SingleOrDefault(e => e.Plugin.PluginID.Equals(this.adaptiveMTPluginId));
        }
        #endregion

        #region Reach Lookup

        /// <summary>
        /// Getting reach lookup engine work.
        /// </summary>
        /// <returns>Rich lookup engine.</returns>
        public IMTEngine RichLookupEngine(String selectedPluginId = null)
        {
            return EngineInfos.SingleOrDefault(e => e.Plugin.PluginID.Equals(selectedPluginId == null
                                                ? preTranslatePluginIdList.FirstOrDefault() : selectedPluginId));
        }

        #endregion

        #region IEnumerable member for foreach loop

        public IEnumerator<IMTEngine> GetEnumerator()
        {
            return EngineInfos.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        #endregion

        /// <summary>
        /// Implemented to allow us to dispose engines from an IEnumerable.
        /// </summary>
        public void Dispose()
        {
            foreach (IMTEngine project in this)
            {
                project.Dispose();
            }
        }
    }
}
