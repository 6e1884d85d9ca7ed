/*
 * Routes warning and error entries from the Log class into the Windows event log. Initialize picks
 * an event source: the name given, or, for names containing "rentaZo", a fallback. The fallback is
 * found by matching existing log names, then fixed candidate names, then "rentaZo" itself.
 * SetupEventLogToSource then opens a logger and subscribes to Log's LogWrite and LogFlush events.
 * Each write goes through WriteEntry, which prefixes the requested source name when a fallback was
 * used and retries with shorter truncations. A LogFlush event disposes the logger and removes both
 * handlers, so the listener stays silent until initialised again.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;

namespace Bridarix.Utils.Diagnostics
{
    internal class LogListenerEventLog
    {
        private const string rentaZo = "rentaZo";
        private const string MIGRATION = "MIGRATION";
        private const string SERVER = "SERVER";
        private const string EXECUTION = "EXECUTION";

        /// <summary>
        /// Null until a source has been set up and again after every flush; WriteEntry drops
        /// messages while it is null.
        /// </summary>
        private IEventLog logger;
        /// <summary>
        /// Set only when a fallback source replaced the requested one, so entries can name the
        /// source they were meant for.
        /// </summary>
        private string originalSourceName;
        /// <summary>
        /// Upper bound in characters for one entry; WriteEntry lowers it by up to 1000 on retries.
        /// </summary>
        private const int MessageMaxLength = 30000;

        /// <summary>
        /// A blank name leaves the listener without a logger, so every write is dropped. The
        /// fallback search only runs for names containing "rentaZo", ignoring case.
        /// </summary>
        internal void Initialize(string sourceAppName, IEventLogProvider eventLogProvider)
        {
            if (string.IsNullOrWhiteSpace(sourceAppName))
                return;

            // A requested source that exists is used as is; other unknown names without "rentaZo"
            // leave the listener without a logger.
            if (TrySourceExists(eventLogProvider, sourceAppName))
                SetupEventLogToSource(eventLogProvider, sourceAppName);
            else if (sourceAppName.ToUpper().Contains(rentaZo.ToUpper()))
            {
                string newSource = TryFindSimilarSourceName(eventLogProvider, sourceAppName);

                if (newSource != null)
                {
                    SetupEventLogToSource(eventLogProvider, newSource);
                    // Set after SetupEventLogToSource, whose flush does not touch this field.
                    originalSourceName = sourceAppName;
                }
            }
        }

        internal void WriteSingleEntry(string message, EventLogEntryType eventLogEntryType)
        {
            // With no logger, it opens one on the "rentaZo" source, writes, and flushes at once, so
            // nothing stays subscribed afterwards.
            if (logger == null)
            {
                // Initialize may still leave logger null when no matching source exists, and
                // WriteEntry then drops the message. Event ID 2 marks these one-shot writes; 3
                // marks writes through an already open logger.
                Initialize(rentaZo, new WindowsEventLogProvider());
                WriteEntry(string.Format("{0} [{1}]", message, Thread.CurrentThread.ManagedThreadId), eventLogEntryType, 2);
                // Disposes the logger just opened and removes the handlers Initialize attached.
                Log_LogFlush();
            }
            else
            {
                WriteEntry(string.Format("{0} [{1}]",
                    message,
                    Thread.CurrentThread.ManagedThreadId),
                    eventLogEntryType, 3);
            }
        }

        /// <summary>
        /// Order: a source named after an existing log, then fixed known names, then plain "rentaZo";
        /// null when none exists. The pattern is uppercase with spaces removed, e.g. "rentaZo Server"
        /// becomes "MEMOQSERVER".
        /// </summary>
        private static string TryFindSimilarSourceName(IEventLogProvider eventLogProvider, string originalSource)
        {
            string newSource = null;
            string matchPattern = originalSource.ToUpper().Replace(" ", string.Empty);

            // A SecurityException while listing logs only skips this step, so the name heuristics
            // still run.
            try
            {
                newSource = BasedOnExistingEventLogs(eventLogProvider, matchPattern);
            }
            catch (System.Security.SecurityException)
            {
            }

            if (newSource == null)
                newSource = BasedOnCodeHeuristics(eventLogProvider, matchPattern);

            // Example: "rentaZo" alone gives pattern "RENTAZO", which holds none of the three
            // keywords, so only this last check can yield a source.
            if (newSource == null && TrySourceExists(eventLogProvider, rentaZo))
                newSource = rentaZo;

            return newSource;
        }

        private static string BasedOnExistingEventLogs(IEventLogProvider eventLogProvider, string sourcePattern)
        {
            string newSourceName = null;
            var allLogs = eventLogProvider.GetEventLogNames().ToList();
            string sourceCandidate = null;

            // Keywords are tried in the order MIGRATION, SERVER, EXECUTION, each only if the
            // earlier found no log. A pattern holding both MIGRATION and SERVER with no migration
            // log still gets a server log that excludes migration names.
            if (sourcePattern.Contains(MIGRATION))
                sourceCandidate = allLogs.Find(n => n.ToUpper().Contains(MIGRATION));

            if (sourceCandidate == null && sourcePattern.Contains(SERVER))
                sourceCandidate = allLogs.Find(n => n.ToUpper().Contains(SERVER) && !n.ToUpper().Contains(MIGRATION));

            if (sourceCandidate == null && sourcePattern.Contains(EXECUTION))
                sourceCandidate = allLogs.Find(n => n.ToUpper().Contains(EXECUTION));

            // A log name is accepted only if a source with that same name is registered.
            if (sourceCandidate != null && TrySourceExists(eventLogProvider, sourceCandidate))
                newSourceName = sourceCandidate;

            return newSourceName;
        }

        private static string BasedOnCodeHeuristics(IEventLogProvider eventLogProvider, string sourcePattern)
        {
            string newSourceName = null;
            // Keeps the first candidate that exists; later calls change nothing once newSourceName
            // is set.
            Action<string> CheckSetSource = // inline function object
                sourceCandidate =>
                {
                    if (newSourceName == null && TrySourceExists(eventLogProvider, sourceCandidate))
                        newSourceName = sourceCandidate;
                };

            // Unlike the log search, only one keyword branch runs here, chosen with MIGRATION
            // first.
            if (sourcePattern.Contains(MIGRATION))
                CheckSetSource("rentaZo Server migration");
            else if (sourcePattern.Contains(SERVER))
            {
                CheckSetSource("rentaZo server");
                CheckSetSource("rentaZoServer");
                CheckSetSource("RentaZo Server service");
            }
            else if (sourcePattern.Contains(EXECUTION))
            {
                CheckSetSource("rentaZoCustomCodeExecution");
                CheckSetSource("RentaZo custom code execution service");
            }

            return newSourceName;
        }

        private static bool TrySourceExists(IEventLogProvider eventLogProvider, string source)
        {
            bool ret = false;
            try
            {
                // A SecurityException counts as "not found"; other exceptions reach the caller.
                ret = eventLogProvider.SourceExists(source);
            }
            catch (System.Security.SecurityException)
            {
            }
            return ret;
        }

        private void SetupEventLogToSource(IEventLogProvider eventLogProvider, string source)
        {
            // Flushing first disposes any earlier logger and removes its handlers, so a second
            // setup does not leave duplicate subscriptions.
            Log_LogFlush();

            logger = eventLogProvider.CreateLogger(source);

            Log.LogFlush += Log_LogFlush;
            Log.LogWrite += Log_LogWrite;
        }

        private void WriteEntry(string message, EventLogEntryType eventLogEntryType, int eventID)
        {
            if (logger == null)
                return;

            // The prefix is added before truncation, so it counts toward the length limit.
            message = originalSourceName == null ? message : "Original source: " + originalSourceName + "\n" + message;

            // Attempts use limits 30000, 29900, 29700 and 29000; any exception moves on to the
            // next, and the first success returns.
            int[] trims = { 0, 100, 300, 1000 };
            foreach (int trim in trims)
            {
                try
                {
                    string messageToLog = TruncateMessage(message, MessageMaxLength - trim);

                    logger.WriteEntry(
                        messageToLog,
                        eventLogEntryType,
                        eventID);
                    return;
                }
                catch
                {
                    continue;
                }
            }

            // Once all four attempts fail, a short note with the full length is written instead;
            // its failure is ignored.
            try
            {
                logger.WriteEntry(
                    string.Format("A {0} long message could not be logged. Please check the application log.", message.Length),
                    eventLogEntryType,
                    eventID);
            }
            catch { }
        }

        private static string TruncateMessage(string originalMessage, int maxLength)
        {
            if (originalMessage.Length <= maxLength)
                return originalMessage;

            string truncationMessage = "\nThe log has been truncated, because it was too long. For the whole log, please check out the application log file.";
            // Keeps the first maxLength minus suffix-length characters and appends the suffix, so
            // the result is exactly maxLength long; when maxLength is shorter than the suffix,
            // only the suffix is returned.
            int truncatedLogEnd = Math.Max(maxLength - truncationMessage.Length, 0);
            return originalMessage.Substring(0, truncatedLogEnd) + truncationMessage;
        }

        private void Log_LogWrite(Log.LogEntry entry)
        {
            // Only warnings and errors are forwarded. The cast relies on TraceLevel.Error (1) and
            // Warning (2) having the same values as EventLogEntryType.Error and Warning. Event ID
            // 1 marks these entries.
            if (entry.TraceLevel == TraceLevel.Warning || entry.TraceLevel == TraceLevel.Error)
                WriteEntry(entry.ToString(), (EventLogEntryType)entry.TraceLevel, 1);
        }

        private void Log_LogFlush()
        {
            if (logger != null)
            {
                // Runs only while a logger is open, so repeated flushes do nothing.
                Log.LogWrite -= Log_LogWrite;
                Log.LogFlush -= Log_LogFlush;
                (logger as IDisposable)?.Dispose();
                logger = null;
            }
        }
    }
}
