/*
 * Appends timestamped lines to one log file through a static front. Init must run first to set the
 * path; until then every Write is dropped. Write swallows all errors, so logging can't throw into
 * callers.
 */
using System;
using System.IO;

namespace RentaZo.FenneVia.Core
{
    public static class Logger
    {
        private static readonly FileLogger logger = new FileLogger();

        public static void Init(string path)
        {
            logger.FilePath = path;
            try
            {
                // Rotates once the file exceeds 10 × 1048576 = 10485760 bytes by renaming it to
                // path.1 and replacing any older backup. A missing file throws here, and that is
                // ignored.
                var info = new FileInfo(path);
                double MaxSize = 1048576;
                const double MaxLogSizeInMb = 10;
                if (info.Length > MaxLogSizeInMb * MaxSize)
                {
                    var backupPath = path + ".1";
                    if (File.Exists(backupPath))
                    {
                        File.Delete(backupPath);
                    }

                    File.Move(path, backupPath);
                }
            }
            catch
            {
                // ignored
            }
        }

        public static bool isDebugEnabled()
        {
            return false;
        }

        public static void Write(string message = null, Exception e = null)
        {
            try
            {
                logger.Write(message, e);
            }
            catch
            {
                // ignored
            }
        }

        /// <summary>
        /// Same as the other overload with the arguments swapped, so either order compiles.
        /// </summary>
        public static void Write(Exception e = null, string message = null)
        {
            Write(message, e);
        }

        public static void Debug(string message = null, Exception e = null)
        {
        }

        public static void Debug(Exception e = null, string message = null)
        {
        }

        private class FileLogger
        {
            private readonly object syncRoot = new object();
            public string FilePath;

            public void Write(string message, Exception e)
            {
                if (FilePath == null)
                {
                    return;
                }

                // The lock serialises writers within this process; each write opens the file,
                // appends and closes it.
                lock (syncRoot)
                {
                    using (var logFile = new StreamWriter(FilePath, true))
                    {
                        // UTC time in ISO 8601 form with a fixed +00:00 offset.
                        var time = DateTime.UtcNow.ToString("yyyy'-'MM'-'dd'T'HH':'mm':'ss'+00:00'");
                        logFile.Write(time + " ");

                        if (message != null)
                        {
                            logFile.Write(message + "\n");
                        }

                        if (e != null)
                        {
                            // The exception is written through its ToString, which includes type,
                            // message and stack trace.
                            logFile.Write(e + "\n");
                        }

                        logFile.Close();
                    }
                }
            }
        }
    }
}
