/*
 * Works out a per-user folder for data and logs, and appends timestamped debug entries to a log
 * file there. LogFileSystem fixes its AppData path once at construction and creates folders only
 * on request. Logger shares one static FileLogger; Init sets its path and moves a file over 10 MB
 * aside to ".1". Write appends only when isDebugEnabled is true and Init has run; until then
 * entries are dropped. Errors in Init and Write go to the Windows event log, and errors there are
 * swallowed.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using Bridarix.Utils;

namespace RentaZo.GoogleAdvancedMT
{
    public class LogFileSystem
    {
        /// <summary>
        /// Fixed at construction; later changes to the user folder are not picked up.
        /// </summary>
        readonly string AppData;

        public LogFileSystem()
        {
            var specialFolder = Environment.SpecialFolder.ApplicationData;
            string root = null;
            try
            {
                // Falls back to the temp path when the roaming folder does not exist or the lookup
                // throws.
                root = System.Environment.GetFolderPath(specialFolder);
                if (!Directory.Exists(root))
                {
                    root = TempPathHelper.GetTempPathC();
                }
            }
            catch (Exception) 
            {
                root = TempPathHelper.GetTempPathC();
            }

            string product = "rentazo";

            var entryAssembly = Assembly.GetEntryAssembly();
            // With no entry assembly, the literal "server" stands in for the version.
            string version = entryAssembly != null ? entryAssembly.GetName().Version.ToString() : "server";
            // Keep only the major part of the version, e.g. 6.3.9 -> 6
            var pos = version.IndexOf(".");
            // A version with no dot, such as "server", is kept whole.
            if (pos > 0)
            {
                version = version.Substring(0, pos);
            }

            // Example: root C:\Users\x\AppData\Roaming and version 6 give
            // ...\Roaming\GoogleAdvancedMT\rentazo-6.
            AppData = Path.Combine(root, "GoogleAdvancedMT", product + "-" + version);
        }

        /// <summary>
        /// With ensure false, the path is returned without touching the disk.
        /// </summary>
        public string GetAppData(bool ensure = true)
        {
            if (ensure)
            {
                EnsureDirectory(AppData);
            }
            return AppData;
        }

        public string GetLogDirectory(bool ensure = true)
        {
            // GetAppData(ensure) creates the parent first, so with ensure true both levels exist
            // on return.
            string logDir = Path.Combine(GetAppData(ensure), "Logs");
            if (ensure)
            {
                EnsureDirectory(logDir);
            }
            return logDir;
        }

        public string GetLogFilePath()
        {
            // Always creates the folders, so calling it has a side effect on disk.
            string logfile = Path.Combine(GetLogDirectory(ensure: true), "log.txt");
            return logfile;
        }

        /// <summary>
        /// Synchronized on a static method locks on the type, so callers in this process create
        /// folders one at a time.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        private static void EnsureDirectory(string path)
        {
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
        }
    }

    /// Logger for the addiin.
    public static class Logger
    {
        /// <summary>
        /// One file logger shared by all callers in the process.
        /// </summary>
        static readonly FileLogger logger = new FileLogger();

        public static void Init(string path)
        {
            // The path is set before the rotation check, so later writes go to this path even if
            // rotation fails.
            logger.FilePath = path;
            try
            {
                FileInfo log_file = new FileInfo(path);
                // Compared in bytes, where 10 MB means 10,000,000: a file of 10,000,001 bytes is
                // rotated, and one of exactly 10,000,000 is not.
                double log_file_size = 10000000.0; // 10MB

                // Rotation happens only in Init, not while writing, and only one backup is kept.
                // For "log.txt", an older "log.txt.1" is deleted before the move.
                if (log_file.Exists && log_file.Length > log_file_size)
                {
                    // Back-up is <filename.ext>.1
                    string backup_filename = path + ".1";

                    // Remove old backup if exists
                    if (File.Exists(backup_filename))
                        File.Delete(backup_filename);
                        
                    // Create a backup of the log file - <filename.ext>.1
                    File.Move(path, backup_filename);
                }
            }
            catch (Exception ex)
            {
                // A rotation error does not undo the path set above, so logging still proceeds.
                TryLogToWindowsEventLog($"GoogleAdvancedMT.Logger exception: {ex}");
            }
        }

        public static void TryLogToWindowsEventLog(string errorMessage)
        {
            try
            {
                // Uses "Application" both as the log and as the source name, with event id 101 and
                // category 1. Any failure, including in the constructor, is swallowed.
                string eventLog = "Application";

                using (EventLog log = new EventLog(eventLog))
                {
                    log.Source = eventLog;
                    log.WriteEntry(errorMessage, EventLogEntryType.Error, eventID: 101, category: 1);
                }
            }
            catch (Exception) { }
        }
        /// <summary>
        /// Starts false, so Write does nothing until it is set.
        /// </summary>
        public static bool isDebugEnabled { get; set; }

        /// <summary>
        /// With neither argument, only the timestamp and a space are written, with no line break.
        /// </summary>
        public static void Write(string message = null, Exception e = null)
        {
            if (!isDebugEnabled)
            {
                return;
            }

            try
            {
                logger.Write(message, e);
            }
            catch (Exception ex)
            {
                TryLogToWindowsEventLog($"GoogleAdvancedMT.Write exception: {ex}");
            }
        }

        class FileLogger
        {
            /// <summary>
            /// Null until Init sets it, and writes are dropped while it is null.
            /// </summary>
            public string FilePath;
            readonly object syncRoot = new object();
            public void Write(string message, Exception e)
            {
                if (FilePath == null)
                {
                    return;
                }
                // The lock serializes writes within this process, and the file is opened and
                // closed for each entry.
                lock (syncRoot)
                {
                    using (StreamWriter sw = new StreamWriter(FilePath, append: true))
                    {
                        // UTC time in ISO 8601 form with a literal "+00:00" offset.
                        var time = DateTime.UtcNow.ToString("yyyy'-'MM'-'dd'T'HH':'mm':'ss'+00:00'");
                        sw.Write(time + " ");
                        if (message != null)
                        {
                            // Lines end with "\n", not Environment.NewLine.
                            sw.Write(message + "\n");
                        }
                        if (e != null)
                        {
                            sw.Write(e.ToString() + "\n");
                        }
                        sw.Close();
                    }
                }
            }
        }
    }   
}
