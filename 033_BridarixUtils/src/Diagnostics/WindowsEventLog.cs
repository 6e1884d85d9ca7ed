/*
 * Binds an EventLog on the local machine to one source, finding the log that source is registered
 * to, and exposes its WriteEntry through IEventLog.
 */
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace Bridarix.Utils.Diagnostics
{
    internal sealed class WindowsEventLog : EventLog, IEventLog
    {
        private const string EventLogMachineName = ".";

        public WindowsEventLog(string source) : 
            base(LogNameFromSourceName(source, EventLogMachineName), EventLogMachineName, source)
        {
        }

        void IEventLog.WriteEntry(string message, EventLogEntryType type, int eventID) => base.WriteEntry(message, type, eventID);
    }
}
