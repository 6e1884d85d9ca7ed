using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Threading;

namespace RentaZo.Common.Diagnostics
{
	/// <summary>
	/// Diagnostic trace by named switches: a message goes to System.Diagnostics.Trace when the
	/// BooleanSwitch of its name is on in the application's configuration (system.diagnostics/switches).
	/// </summary>
	public static class DTrace
	{
		private static readonly ConcurrentDictionary<string, BooleanSwitch> switches = new ConcurrentDictionary<string, BooleanSwitch>();

		public static bool ShouldTrace(string switchName)
		{
			return switches.GetOrAdd(switchName, name => new BooleanSwitch(name, name)).Enabled;
		}

		public static bool ShouldTrace(TraceCategories category)
		{
			return ShouldTrace(category.ToString());
		}

		public static void Write(string switchName, string message, string source = null, string userName = null)
		{
			if (ShouldTrace(switchName))
				WriteNoSwitchCheck(message, source, userName);
		}

		public static void WriteNoSwitchCheck(string message, string source, string userName = null)
		{
			Trace.WriteLine(string.Format("{0:yyyy-MM-dd HH:mm:ss.fff} [{1}] {2}{3}: {4}", DateTime.Now,
				Thread.CurrentThread.ManagedThreadId, source, userName == null ? "" : " (" + userName + ")", message));
		}
	}
}
