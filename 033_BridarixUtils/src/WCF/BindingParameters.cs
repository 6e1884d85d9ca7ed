using System;
using System.Xml;

namespace Bridarix.Utils.WCF
{
    /// <summary>
    /// The timeouts and reader quotas that 028's older client BindingManager
    /// (Bridarix.Utils.WCF.Client.Legacy) gives its bindings. Written from its calls; the buffered
    /// timeouts are the ones the built client BindingManager takes from here (open 45 s, close 8 s,
    /// receive 5 min, send 2 min with a reliable session and 1 min without), the reader quotas are
    /// that manager's. No file gives the streamed timeouts: they take the server bindings' 5-hour
    /// receive timeout.
    /// </summary>
    internal static class BindingParameters
    {
        public static readonly TimeSpan Client_OpenTimeout = new TimeSpan(0, 0, 45);
        public static readonly TimeSpan Client_CloseTimeout = new TimeSpan(0, 0, 8);
        public static readonly TimeSpan Client_ReceiveTimeout_ForBuffered = new TimeSpan(0, 5, 0);
        public static readonly TimeSpan Client_ReceiveTimeout_ForStreamed = new TimeSpan(5, 0, 0);
        public static readonly TimeSpan Client_SendTimeout_ForBuffered_ForReliable = new TimeSpan(0, 2, 0);
        public static readonly TimeSpan Client_SendTimeout_ForBuffered_ForNonReliable = new TimeSpan(0, 1, 0);
        public static readonly TimeSpan SendTimeout_ForStreamed = new TimeSpan(5, 0, 0);

        // the built client BindingManager's reader quotas (the binding copies them)
        public static XmlDictionaryReaderQuotas ReaderQuotas => Client.BindingManager.readerQuotas;
    }
}
