/*
 * Implements IEventLogProvider over the static EventLog API on the local machine: it creates
 * WindowsEventLog loggers, checks source registration, and lists log names, disposing each
 * EventLog object after its name is read.
 */
using System.Collections.Generic;
using System.Diagnostics;

namespace Bridarix.Utils.Diagnostics
{
    internal class WindowsEventLogProvider : IEventLogProvider
    {
        public IEventLog CreateLogger(string source)
            => new WindowsEventLog(source);

        public bool SourceExists(string source)
            => EventLog.SourceExists(source);

        public IReadOnlyCollection<string> GetEventLogNames()
        {
            List<string> eventLogNames = new List<string>();
            foreach (var log in EventLog.GetEventLogs())
            {
                eventLogNames.Add(log.Log);
                log.Dispose();
            }
            return eventLogNames;
        }
    }
}
