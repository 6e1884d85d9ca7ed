using System;
using System.Diagnostics;

namespace Bridarix.Utils
{
	/// <summary>
	/// Process-wide log. Entries at or above the severity set in TraceLevel go to the Trace
	/// listeners and to the LogWrite subscribers; Flush asks the subscribers to release their
	/// targets.
	/// </summary>
	public static class Log
	{
		public delegate void LogWriteEventHandler(LogEntry entry);

		// The user name 105's HrRegistryBase and 038's MuseManager pass to ProcessException when there is none.
		public const string NullArgument = "null";

		public static event LogWriteEventHandler LogWrite;
		public static event Action LogFlush;

		public static TraceLevel TraceLevel { get; set; } = TraceLevel.Info;

		public const TraceLevel LevelVerbose = TraceLevel.Verbose;

		public static bool IsInitialized { get; private set; }

		private static string defaultSender;

		/// <summary>
		/// Marks the log as set up for this program; entries written without a sender carry
		/// defaultSender.
		/// </summary>
		public static void Initialize(string defaultSender, string appNameForEventLoggingOnly)
		{
			Log.defaultSender = defaultSender;
			IsInitialized = true;
		}

		public class LogEntry
		{
			public readonly DateTime Time = DateTime.Now;
			public readonly TraceLevel TraceLevel;
			public readonly string Message;
			public readonly Exception Exception;
			public readonly string Sender;
			public readonly string UserName;

			public LogEntry(TraceLevel traceLevel, string message, Exception exception, string sender, string userName)
			{
				TraceLevel = traceLevel;
				Message = message;
				Exception = exception;
				Sender = sender;
				UserName = userName;
			}

			public override string ToString()
			{
				return string.Format("{0:yyyy-MM-dd HH:mm:ss.fff} {1} [{2}] {3}{4}", Time, TraceLevel, Sender ?? "-", Message,
					Exception == null ? "" : Environment.NewLine + Exception);
			}
		}

		public static void Write(string message) => write(TraceLevel.Info, message, null, null, null);

		public static void WriteError(string message, Exception exception = null, string sender = null, string userName = null)
			=> write(TraceLevel.Error, message, exception, sender, userName);

		public static void WriteError(string message, string sender, string userName) => write(TraceLevel.Error, message, null, sender, userName);

		public static void WriteWarning(string message) => write(TraceLevel.Warning, message, null, null, null);

		public static void WriteWarning(string message, string sender, string userName) => write(TraceLevel.Warning, message, null, sender, userName);

		public static void WriteWarning(string message, Exception exception, string sender = null, string userName = null)
			=> write(TraceLevel.Warning, message, exception, sender, userName);

		public static void WriteInfo(string message) => write(TraceLevel.Info, message, null, null, null);

		public static void WriteVerbose(string message) => write(TraceLevel.Verbose, message, null, null, null);

		/// <summary>
		/// Writes an entry of the given severity; before Initialize it throws InvalidOperationException when
		/// throwsInvalidOE is set (else it writes anyway). addCallStack appends the caller's stack to the message.
		/// </summary>
		public static void Write(TraceLevel level, string message, string sender = null, string username = null, bool throwsInvalidOE = true, Exception exception = null, bool addCallStack = false)
		{
			if (!IsInitialized && throwsInvalidOE)
				throw new InvalidOperationException("The log is not initialized.");
			write(level, addCallStack ? message + Environment.NewLine + Environment.StackTrace : message, exception, sender, username);
		}

		public static void Write(string message, string sender, string userName) => write(TraceLevel.Info, message, null, sender, userName);

		public static void WriteErrorWithCallStack(string message) => write(TraceLevel.Error, message + Environment.NewLine + Environment.StackTrace, null, null, null);

		public static void WriteInfo(string message, Exception exception, string sender = null, string userName = null)
			=> write(TraceLevel.Info, message, exception, sender, userName);

		public static void WriteInfo(string message, string sender, string userName) => write(TraceLevel.Info, message, null, sender, userName);

		public static void WriteVerbose(string message, Exception exception, string sender = null, string userName = null)
			=> write(TraceLevel.Verbose, message, exception, sender, userName);

		public static void WriteError(string message, string sender) => write(TraceLevel.Error, message, null, sender, null);

		public static void WriteWarning(string message, string sender) => write(TraceLevel.Warning, message, null, sender, null);

		public static void WriteInfo(string message, string sender) => write(TraceLevel.Info, message, null, sender, null);

		public static void WriteVerbose(string message, string sender) => write(TraceLevel.Verbose, message, null, sender, null);

		public static void WriteVerbose(string message, string sender, string userName) => write(TraceLevel.Verbose, message, null, sender, userName);

		public static void Flush()
		{
			Trace.Flush();
			LogFlush?.Invoke();
		}

		private static void write(TraceLevel level, string message, Exception exception, string sender, string userName)
		{
			if (level > TraceLevel)
				return;
			var entry = new LogEntry(level, message, exception, sender ?? defaultSender, userName);
			Trace.WriteLine(entry.ToString());
			LogWrite?.Invoke(entry);
		}
	}
}
