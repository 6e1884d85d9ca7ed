using System.Diagnostics;

namespace Bridarix.Utils.Diagnostics
{
	/// <summary>
	/// One event source that entries can be written to.
	/// </summary>
	internal interface IEventLog
	{
		void WriteEntry(string message, EventLogEntryType type, int eventID);
	}
}
