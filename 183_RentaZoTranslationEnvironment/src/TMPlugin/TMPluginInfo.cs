using System.Collections.Generic;
using System.Linq;
using RentaZo.CoreStructures;
using RentaZo.TMInterfaces;

namespace RentaZo.TranslationEnvironment.TMPlugin
{
    /// <summary>
    /// Stores the data of a translation memory plugin in the TO.
    /// </summary>
    public class TMPluginInfo
    {
        /// <summary>
        /// The IEngine interface of the plugin.
        /// </summary>
        public IEngine Engine { get; set; }
        /// <summary>
        /// List of currently active sessions, used for lookup.
        /// </summary>
        public List<ISession> Sessions { get; set; }
        /// <summary>
        /// The user visible name of the plugin.
        /// </summary>
        public string PluginName { get; set; }
        /// <summary>
        /// Unique ID for the plugin.
        /// </summary>
        public string PluginID { get; set; }

        /// <summary>
        /// Set only through the constructor, so the plugin info stays the same object for the
        /// lifetime of this instance.
        /// </summary>
        public TMPluginPluginInfo PluginInfo { get; private set; }

        /// <summary>
        /// Constructor of TMPluginInfo
        /// </summary>
        public TMPluginInfo(TMPluginPluginInfo pluginInfo)
        {
            // Sessions starts empty rather than null, so callers can add lookup sessions right
            // away.
            this.Sessions = new List<ISession>();
            this.PluginInfo = pluginInfo;
        }
    }

    /// <summary>
    /// Lookup session.
    /// </summary>
    public class TMPluginLookupSession
    {
        /// <summary>
        /// List of sessions.
        /// </summary>
        public List<ISession> Sessions { get; set; }
        /// <summary>
        /// Thread holding the lookup session
        /// </summary>
        public System.Threading.Thread Thread { get; set; }
        /// <summary>
        /// Source segment
        /// </summary>
        public Segment SrcSegment { get; set; }
        /// <summary>
        /// Preceding segment for context matching
        /// </summary>
        public Segment PrecedingSegment { get; set; }
        /// <summary>
        /// Following segment for context matching
        /// </summary>
        public Segment FollowingSegment { get; set; }
        /// <summary>
        /// Match-threshold
        /// </summary>
        public int MatchTreshold { get; set; }
        /// <summary>
        /// ID of lookup session for multiple lookup session and lookup cancelation support.
        /// </summary>
        public int LookupSessionId { get; set; }
        /// <summary>
        /// List of all plugin names.
        /// </summary>
        public List<string> PluginNames { get; set; }
        /// <summary>
        /// List of all plugin IDs.
        /// </summary>
        public List<string> PluginIDs { get; set; }

        /// <summary>
        /// Constructor.
        /// </summary>
        public TMPluginLookupSession() {
            // Both name and ID lists start empty; Sessions stays null with this constructor until
            // a caller sets it.
            PluginIDs = new List<string>();
            PluginNames = new List<string>();
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public TMPluginLookupSession(List<ISession> Sessions) {
            this.PluginIDs = new List<string>();
            this.PluginNames = new List<string>();
            // The list given is stored as is, not copied, so later changes by the caller show up
            // in this session.
            this.Sessions = Sessions;
        }
    }

    /// <summary>
    /// Store the plugin infos of the current translation memory plugin.
    /// </summary>
    public class TMPluginPluginInfo
    {
        /// <summary>
        /// If the translation memory is enabled.
        /// </summary>
        public bool Enabled { get; set; }
        /// <summary>
        /// Director iterface to the translation memory plugin
        /// </summary>
        public IPluginDirector Director { get; set; }

        /// <summary>
        /// Constructor.
        /// </summary>
        public TMPluginPluginInfo(IPluginDirector dir)
        {
            // A new plugin always starts enabled.
            this.Enabled = true;
            this.Director = dir;
        }
    }
}
