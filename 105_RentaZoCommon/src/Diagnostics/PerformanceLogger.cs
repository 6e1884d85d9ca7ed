using System;
using System.IO;
using System.Text;

namespace RentaZo.Common.Diagnostics
{
	/// <summary>
	/// Implements functions for handling performance logs.
	/// </summary>
	public class PerformanceLogger
	{
		/// <summary>
		/// Monitor object for thread synconization.
		/// </summary>
		private static readonly object syncRoot = new object();

		/// <summary>
		/// Timestamp of the latest log entry.
		/// </summary>
		private static DateTime lastLogDate;

		/// <summary>
		/// Performance log file writer.
		/// </summary>
		private static TextWriter writer;

		/// <summary>
		/// Writes passed entry into the performance log (into the current file).
		/// </summary>
		/// <param name="entry">Log entry.</param>
		public static void WriteLogEntry(PerfLogEntry entry)
		{
			try
			{
				lock (syncRoot)
				{
					// The file name is built from the current date, yyyy-MM-dd.log, giving one
					// file per day.
					string currentFileDate = DateTime.Now.Year.ToString();
					string currentFileMonth = DateTime.Now.Month.ToString();
					if (DateTime.Now.Month < 10)
						currentFileMonth = "0" + currentFileMonth;
					string currentFileDay = DateTime.Now.Day.ToString();
					if (DateTime.Now.Day < 10)
						currentFileDay = "0" + currentFileDay;
					string logFilesPath = PerfLogConfigHandler.Instance.GetLogFilesPath();
					if (!Directory.Exists(logFilesPath))
					{
						Directory.CreateDirectory(logFilesPath);
					}
					string logFile = Path.Combine(logFilesPath, currentFileDate + "-" + currentFileMonth + "-" + currentFileDay + ".log");
					// The first write opens the file in append mode, so restarts on the same day
					// continue the file.
					if (writer == null)
					{
						writer = new StreamWriter(logFile, true, Encoding.UTF8);
					}
					else
					{
						// Reopens when the entry's day differs from the previous one, switching to
						// the new day's file.
						if (!lastLogDate.Date.Equals(entry.TimeStamp))
						{
							writer.Close();
							writer = new StreamWriter(logFile, true, Encoding.UTF8);
						}
					}
					lastLogDate = entry.TimeStamp;
					writer.WriteLine(entry.ToString());
				}
			}
			catch (Exception ex)
			{
				// Any failure, including a missing config, is logged as a warning and the entry is
				// dropped so logging never breaks the caller.
				Bridarix.Utils.Log.WriteWarning("Performance logger error", ex);
			}
		}
		
		/// <summary>
		/// Closes current log file.
		/// </summary>
		public static void CloseLogFile()
		{
			try
			{
				lock (syncRoot)
				{
					if (writer != null)
					{
						// The writer field is cleared after closing, so a later write opens the
						// file again.
						writer.Close();
						writer = null;
					}
				}
			}
			catch (Exception ex)
			{
				Bridarix.Utils.Log.WriteWarning("Performance logger error", ex);
			}
		}
	}
}
