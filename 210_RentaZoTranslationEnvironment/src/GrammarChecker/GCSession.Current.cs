/*
 * Groups the state of one grammar-check run: interface session, thread, segment, plugin name and
 * id, and a completion wait handle; all properties are freely settable and unchecked.
 */
namespace RentaZo.TranslationEnvironment.GrammarChecker
{
    using GCInterfaces;
    using CoreStructures;
    using System.Threading;

    public class GCSession
    {
        public ISession Session { get; set; }
        public Thread Thread { get; set; }
        public Segment Segment { get; set; }
        public string PluginName { get; set; }
        public string PluginID { get; set; }
        public EventWaitHandle FinishedWaitHandle { get; set; }
        public GCSession() { }
        /// <summary>
        /// Sets only Session; every other property stays null.
        /// </summary>
        public GCSession(ISession Session)
        {
            this.Session = Session;
        }
    }
}
