/*
 * Groups the state of one lookup: a session, a thread, the source segment, the TM source and
 * target segments, a numeric lookup id and the plugin's name and ID.
 */
using System.Threading;
using RentaZo.MTInterfaces;
using RentaZo.Common;
namespace RentaZo.TranslationEnvironment.MT
{
    class MTLookupSession
    {
        public ISession Session { get; set; }
        public Thread Thread { get; set; }
        public Segment SrcSegment { get; set; }
        public Segment TMSrcSegment { get; set; }
        public Segment TMTrgSegment { get; set; }
        public int LookupSessionId { get; set; }
        public string PluginName { get; set; }
        public string PluginID { get; set; }
        
        public MTLookupSession()
        {
        }
        /// <summary>
        /// Only Session is set here; every other property keeps its default (null or zero) until
        /// assigned.
        /// </summary>
        public MTLookupSession(ISession Session)
        {
            this.Session = Session;
        }
    }
}
