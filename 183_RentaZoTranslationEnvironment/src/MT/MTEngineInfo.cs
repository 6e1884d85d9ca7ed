using System.Collections.Generic;
using RentaZo.MTInterfaces;

namespace RentaZo.TranslationEnvironment.MT
{
    /// <summary>
    /// Describes a MT engine.
    /// </summary>
	public class MTEngineInfo
	{
        /// <summary>
        /// Sessions starts empty. Engine, PluginName and PluginID stay unset until they are
        /// assigned.
        /// </summary>
        public MTEngineInfo(MTPluginInfo pluginInfo)
        {
            Sessions = new List<ISession>();
            PluginInfo = pluginInfo;
        }

        public IEngine Engine { get; set; }

        public List<ISession> Sessions { get; set; }

        /// <summary>
        /// Name of the plugin.
        /// </summary>
        public string PluginName { get; set; }

        /// <summary>
        /// ID of the plugin.
        /// </summary>
        public string PluginID { get; set; }

        /// <summary>
        /// Plugin information.
        /// </summary>
        public MTPluginInfo PluginInfo { get; private set; }
    }
}
