/*
 * Logging behind one abstract type: a null path gives a logger that discards everything, and any
 * other path gives one that appends timestamped lines to that file.
 */
using System;
using System.IO;
using System.Linq;

namespace FindAndReplace.Utility
{
    public abstract class Logger
    {
        public abstract void LogMessage(String message);

        public abstract void LogException(Exception ex);

        public static Logger CreateLogger(string logFilePath)
        {
            return logFilePath != null ? new FileLogger(logFilePath) : (Logger)(new NoLogger());
        }
    }

    public class NoLogger : Logger
    {
        public override void LogException(Exception ex) { }

        public override void LogMessage(string message) { }
    }

    public class FileLogger : Logger
    {
        private readonly string logFilePath;

        public FileLogger(string logFilePath)
        {
            this.logFilePath = logFilePath;
        }

        public override void LogException(Exception ex)
        {
            // Message and stack trace are written as a single entry under one timestamp.
            LogMessage(ex.Message + Environment.NewLine + ex.StackTrace);
        }

        public override void LogMessage(string message)
        {
            // I know empty catches aren't nice, but we intentionally want to ignore the errors that can arise from logging
            try
            {
                // The file is opened, or created if absent, and appended to on every call; each
                // line starts with the local time.
                File.AppendAllText(logFilePath, $"{DateTime.Now} - {message}{Environment.NewLine}");
            }
            catch { }
        }

    }
}
