using System;
using System.IO;

namespace Bridarix.Utils.Logging
{
	/// <summary>
	/// Writes every Log entry as a line to "prefix_processId.extension" (the process id only when asked) in the log
	/// directory, so processes running at the same time keep separate logs. It stays attached for the process's life.
	/// </summary>
	public class FileLogListener
	{
		private readonly string filePath;
		private readonly object syncRoot = new object();

		public FileLogListener(string directory, string fileNamePrefix, string extension, bool appendProcessId, int processId)
		{
			Directory.CreateDirectory(directory);
			filePath = Path.Combine(directory, fileNamePrefix + (appendProcessId ? "_" + processId : "") + "." + extension);
			Log.LogWrite += write;
		}

		private void write(Log.LogEntry entry)
		{
			lock (syncRoot)
				File.AppendAllText(filePath, entry + Environment.NewLine);
		}
	}
}
