/*
 * Wraps a log entry as read-only properties for display. Each property reads through to the
 * wrapped entry, and severity is turned into text.
 */
using System;
using RentaZo.CP.Common.MgtInterface;
using RentaZo.CP.Connectors.Interfaces;

namespace RentaZo.CP.Client
{
	class DisplayedEventLogEntry
	{
		private CPLogEntry logEntry;

		public int Id { get { return logEntry.Id; } }
		public DateTime TimeStamp { get { return logEntry.TimeStamp; } }
		public string Connection { get { return logEntry.Connection; } }
		public string Project { get { return logEntry.Project; } }

		public string Severity
		{
			get
			{
				switch (logEntry.Severity)
				{
					case CPLogSeverity.Error:
						return "Error";
					case CPLogSeverity.Warning:
						return "Warning";
					case CPLogSeverity.Info:
						return "Info";
				}

				// Severity values other than Error, Warning and Info display as null.
				return null;
			}
		}

		public string Event { get { return logEntry.Event; } }
		public string Info { get { return logEntry.Info; } }

		public DisplayedEventLogEntry(CPLogEntry logEntry)
		{
			this.logEntry = logEntry;
		}
	}
}
