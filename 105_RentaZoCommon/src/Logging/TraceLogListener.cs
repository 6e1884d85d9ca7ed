using System;
using Bridarix.Utils;

namespace RentaZo.Common.Logging
{
	/// <summary>
	/// A TraceListener subscribing to Log events and passing them to the .NET Trace framework.
	/// </summary>
	/// <remarks>
	/// The AppDomain configuration XML can control how LOG output is sent to other listeners.
	/// </remarks>
	public class TraceLogListener
	{
		public TraceLogListener()
		{
			// Each instance adds its own handler, so two listeners write every entry to trace
			// twice.
			Log.LogWrite += new Log.LogWriteEventHandler(Log_LogWrite);
		}

		void Log_LogWrite(Log.LogEntry entry)
		{
			// write to trace
			System.Diagnostics.Trace.WriteLine(entry.ToString());	
		}
	}
}
