/*
 * Holds one plugin's engine, its sessions (starting as an empty list), and its name and ID, plus
 * the plugin info passed at construction, which only this class can change.
 */
using System.Collections.Generic;
using RentaZo.MTInterfaces;
using RentaZo.Common;

namespace RentaZo.TranslationEnvironment.MT
{
    public class MTInfo
    {
        public IEngine Engine { get; set; }
        public List<ISession> Sessions { get; set; }

        public string PluginName { get; set; }
        public string PluginID { get; set; }

        public MTPluginInfo PluginInfo { get; private set; }
        
        public MTInfo(MTPluginInfo pluginInfo)
        {
            Sessions = new List<ISession>();
            this.PluginInfo = pluginInfo;
        }

    }
}
