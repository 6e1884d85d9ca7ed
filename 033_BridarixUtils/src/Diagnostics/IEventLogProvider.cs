using System.Collections.Generic;

namespace Bridarix.Utils.Diagnostics
{
	/// <summary>
	/// Access to the machine's event logs, so the log listener can be run against another store.
	/// </summary>
	internal interface IEventLogProvider
	{
		IEventLog CreateLogger(string source);

		bool SourceExists(string source);

		IReadOnlyCollection<string> GetEventLogNames();
	}
}
