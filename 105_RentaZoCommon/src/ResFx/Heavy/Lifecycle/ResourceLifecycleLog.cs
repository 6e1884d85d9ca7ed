/*
 * Writes resource lifecycle events as tab-separated lines to a UTF-8 file through one shared
 * instance. Initialize must run once before anything is recorded. Until it succeeds every Write
 * returns without effect, and setup errors are logged instead of thrown. Writes and Dispose take
 * the same lock, so no line is written to a closed writer. After Dispose, logfile is null and
 * later writes are dropped.
 */
using System;
using System.IO;
using System.Text;
using Bridarix.Utils;

namespace RentaZo.Common.ResFx.Heavy.Lifecycle
{
    public class ResourceLifecycleLog
    {
        // Singleton
        private static readonly object syncRoot = new object();

        private StreamWriter logfile;
        private bool initialized;

        private static readonly ResourceLifecycleLog instance = new ResourceLifecycleLog();

        private ResourceLifecycleLog()
        { }

        public static ResourceLifecycleLog Instance { get { return instance; } }

        public void Initialize(string logDirPath)
        {
            try
            {
                // A second call throws, but the catch below turns this into a logged error, so the
                // caller sees nothing and the first file stays open.
                if (initialized)
                    throw new InvalidOperationException("Resource lifecycle log has been already initialized.");
                if (string.IsNullOrEmpty(logDirPath))
                    throw new ArgumentNullException("logDirectoryPath");
                if (!Directory.Exists(logDirPath))
                    Directory.CreateDirectory(logDirPath);

                // The UTC stamp has minute resolution, so two starts within one minute build the
                // same name; the path is then passed through GetUniqueFileNameQuick before
                // opening.
                string fileName = string.Format("resourceLifecycle.{0}.log", DateTime.UtcNow.ToString("yyyy-MM-dd-HH-mm"));
                string logFilePath = Path.Combine(logDirPath, fileName);
                logFilePath = IOHelper.GetUniqueFileNameQuick(logFilePath);

                // Opens in append mode; UTF8Encoding(true, false) writes a byte-order mark and
                // replaces invalid characters instead of throwing.
                logfile = new StreamWriter(logFilePath, true, new UTF8Encoding(true, false));
                // AutoFlush pushes each line to the file as it is written, so entries do not wait
                // for Dispose.
                logfile.AutoFlush = true;

                // Set only after the writer is open, so a failure above leaves the log disabled
                // rather than half set up.
                initialized = true;

                Log.WriteInfo("Resource lifecycle log is initialized.");
            }
            catch (Exception ex)
            {
                Log.WriteError("Failed to initialize resource lifecycle log.", ex);
            }
        }

        public void Dispose()
        {
            // Returns early when the log was never initialized or has already been disposed.
            if (!initialized || Instance == null || logfile == null)
                return;

            lock (syncRoot)
            {
                logfile.Close();
                logfile = null;
            }
        }

        public void Write(ILifecycleManaged resource, ResourceLifecycleLogEvent action)
        {
            if (!initialized)
                return;

            // Only resources implementing ISupportResourceLifecycleLog are recorded; any other
            // resource is ignored without error.
            var loggedResource = resource as ISupportResourceLifecycleLog;
            if (loggedResource != null)
                Write(loggedResource.Guid, loggedResource.Name, loggedResource.ResourceType, action);
        }

        public void Write(Guid guid, string name, ResourceLifecycleLogResType type, ResourceLifecycleLogEvent action)
        {
            Write(new ResourceLifecycleLogEntry(guid, name, type, action));
        }

        public void Write(ResourceLifecycleLogEntry e)
        {
            if (!initialized)
                return;

            lock (syncRoot)
                logfile?.WriteLine(e.ToString());
        }
    }

    public class ResourceLifecycleLogEntry
    {
        public ResourceLifecycleLogEntry(Guid guid, string name, ResourceLifecycleLogResType type, ResourceLifecycleLogEvent action)
        {
            // The timestamp is taken in UTC when the entry is built, not when its line is written.
            TimeStamp = DateTime.UtcNow;
            Guid = guid;
            Name = name;
            Type = type;
            Action = action;
        }

        public DateTime TimeStamp { get; private set; }
        public Guid Guid { get; private set; }
        public string Name { get; private set; }
        public ResourceLifecycleLogResType Type { get; private set; }
        public ResourceLifecycleLogEvent Action { get; private set; }

        public override string ToString()
        {
            // The column order is time, event, type, GUID, name, and the seven fractional digits
            // give 100-nanosecond precision.
            return string.Format("{0}\t{1}\t{2}\t{3}\t{4}",
                TimeStamp.ToString("yyyy.MM.dd HH:mm:ss.fffffff"), Action, Type, Guid, Name);
        }
    }
}
