/*
 * Appends timestamped entries to a trace log under the user's local application data folder,
 * filtered by one shared level. The static constructor builds the path and creates the folder. It
 * also writes a first entry when the file does not yet exist. Every public overload goes through
 * Write, which opens the file in append mode for each entry and skips entries less severe than
 * traceLevel. Write failures are shown in a message box and not thrown.
 */
namespace RentaZo.Controls.Diagnostics
{
	using System;
	using System.Diagnostics;
	using System.Windows.Forms;
	using System.IO;
	using System.Text;

	using RentaZo.Common;
	using RentaZo.Controls;


	public class RentaZoTrace
	{
		#region *** Log files etc

		static RentaZoTrace()
		{
			// The result is LocalApplicationData\<ClientAppDirName>\Log, and the log file is
			// trace.log inside it.
			LogDir = System.Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData)
				+ @"\" + AppDefines.ClientAppDirName + @"\Log";
			LogName = (string) LogDir + @"\trace.log";

			if(!System.IO.Directory.Exists(LogDir)) System.IO.Directory.CreateDirectory(LogDir);
			// This entry is at Info level, so under the default Error level only an empty file is
			// created, because the StreamWriter creates it anyway.
			if(!System.IO.File.Exists(LogName)) WriteInfo("Log file created.");

		}
		#endregion

		#region *** INITS
		public static readonly string LogDir;
		public static readonly string LogName;
		/// <summary>
		/// Static field initializers run before the static constructor body, so this value is
		/// already set when the constructor calls WriteInfo.
		/// </summary>
		public static readonly string DefaultSource = "RentaZo";
		/// <summary>
		/// Public and mutable; a change applies to every later write from any caller.
		/// </summary>
		public static System.Diagnostics.TraceLevel traceLevel = TraceLevel.Error;
		#endregion

		#region *** Write

		private static void Write(string source, TraceLevel level, string message)
		{
			try
			{
				if (string.IsNullOrEmpty(source))
				{
					source = DefaultSource;
				}

				// The file is opened and closed for each entry, so every entry is on disk once
				// Write returns.
				using (StreamWriter sw = new StreamWriter(LogName, true, Encoding.Default))	// append existing file
				{
					// Example: at Warning, Error and Warning entries are written and Info and
					// Verbose are dropped. Off matches no case, so nothing is written.
					switch (traceLevel)
					{
						case TraceLevel.Verbose:
							// Each entry is a "---" line, then the timestamp, source and level,
							// then the message.
							sw.Write("---\r\n" + DateTime.Now + " " + source + " (" + level + "):\r\n" + message + "\r\n");
							break;
						case TraceLevel.Info:
							if (level == TraceLevel.Error || level == TraceLevel.Warning || level == TraceLevel.Info)
							{
								sw.Write("---\r\n" + DateTime.Now + " " + source + " (" + level + "):\r\n" + message + "\r\n");
							}
							break;
						case TraceLevel.Warning:
							if (level == TraceLevel.Error || level == TraceLevel.Warning)
							{
								sw.Write("---\r\n" + DateTime.Now + " " + source + " (" + level + "):\r\n" + message + "\r\n");
							}
							break;
						case TraceLevel.Error:
							if (level == TraceLevel.Error)
							{
								sw.Write("---\r\n" + DateTime.Now + " " + source + " (" + level + "):\r\n" + message + "\r\n");
							}
							break;
					}

				}
			}
			catch
			{
				// Any failure, such as denied access, is shown here, owned by the main form, and
				// the caller never sees the exception.
				MessageBox.Show(ThreadParentFormHelper.ApplicationMainForm, "There was an error while writing to trace file: '" + LogName +
					"' Please make sure, that you have sufficient permissions to write to access this file.",
					AppDefines.AppName);
			}
		}

		public static void WriteError(string message)
		{
			Write(DefaultSource, TraceLevel.Error, message);
		}

		public static void WriteInfo(string message)
		{
			Write(DefaultSource, TraceLevel.Info, message);
		}

		public static void WriteVerbose(string message)
		{
			Write(DefaultSource, TraceLevel.Verbose, message);
		}

		public static void WriteWarning(string message)
		{
			Write(DefaultSource, TraceLevel.Warning, message);
		}

		public static void WriteError(string message, string source)
		{
			Write(source, TraceLevel.Error, message);
		}

		public static void WriteInfo(string message, string source)
		{
			Write(source, TraceLevel.Info, message);
		}

		public static void WriteVerbose(string message, string source)
		{
			Write(source, TraceLevel.Verbose, message);
		}

		public static void WriteWarning(string message, string source)
		{
			Write(source, TraceLevel.Warning, message);
		}

		public static void WriteError(string message, Exception exc, string source)
		{
			// The exception is appended as its ToString text, which includes its type, message and
			// stack trace.
			Write(source, TraceLevel.Error, message + "\r\n" + exc);
		}

		public static void WriteInfo(string message, Exception exc, string source)
		{
			Write(source, TraceLevel.Info, message + "\r\n" + exc);
		}

		public static void WriteVerbose(string message, Exception exc, string source)
		{
			Write(source, TraceLevel.Verbose, message + "\r\n" + exc);
		}

		public static void WriteWarning(string message, Exception exc, string source)
		{
			Write(source, TraceLevel.Warning, message + "\r\n" + exc);
		}


		public static void WriteError(string message, Exception exc)
		{
			Write(DefaultSource, TraceLevel.Error, message + "\r\n" + exc);
		}

		public static void WriteInfo(string message, Exception exc)
		{
			Write(DefaultSource, TraceLevel.Info, message + "\r\n" + exc);
		}

		public static void WriteVerbose(string message, Exception exc)
		{
			Write(DefaultSource, TraceLevel.Verbose, message + "\r\n" + exc);
		}

		public static void WriteWarning(string message, Exception exc)
		{
			Write(DefaultSource, TraceLevel.Warning, message + "\r\n" + exc);
		}

		#endregion
	}

}
