// Missing from the first commit (no part holds it): the CSV import report, written from its callers (044's CSV
// parsers, entry builders and importers). Problems found while an entry is built are collected and written to
// the log with the entry's ID once it is known.
using System.Collections.Generic;

namespace RentaZo.Termbase.Common.Server.CsvImport;

// The parsers take the report as their row counter (RowNum).
public class TBImportReport : FileRowCounter
{
	public class LogEntry
	{
		public TBImportErrorCode ErrorCode;
		public string FieldName;
		public string Value;
		public TBImportLogLevel Level;
		public string Message;
		public int EntryId;
	}

	public int EntryNum;
	public int ImportedEntryNum;
	public int FailedToImportEntryNum;
	public int EntryWithErrorNum;

	public readonly List<LogEntry> LogEntries = new List<LogEntry>();

	private readonly List<LogEntry> collected = new List<LogEntry>();

	/// <summary>Keeps the problem until the entry's ID is known (see FlushCollectedLogEntriesWithEntryId).</summary>
	public void CollectLogEntry(TBImportErrorCode errorCode, string fieldName, string value, TBImportLogLevel level)
	{
		collected.Add(new LogEntry { ErrorCode = errorCode, FieldName = fieldName, Value = value, Level = level, Message = "" });
	}

	/// <summary>Writes the collected problems to the log with the entry's ID.</summary>
	public void FlushCollectedLogEntriesWithEntryId(int entryId)
	{
		foreach (LogEntry e in collected)
		{
			e.EntryId = entryId;
			LogEntries.Add(e);
		}
		collected.Clear();
	}

	public void WriteLogEntry(TBImportErrorCode errorCode, string fieldName, string value, TBImportLogLevel level, string message, int entryId)
	{
		LogEntries.Add(new LogEntry { ErrorCode = errorCode, FieldName = fieldName, Value = value, Level = level, Message = message, EntryId = entryId });
	}
}
