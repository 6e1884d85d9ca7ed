/*
 * Holds counts from a termbase repair: entries, histories and modification logs by outcome,
 * termbase byte sizes before and after, and bytes to back up versus backed up.
 */
using System;

namespace RentaZo.Termbase.Common
{
	[Serializable]
	public class TBRepairStatistics
	{
		public int NumEntriesExpected;
		public int NumEntriesTotal, NumEntriesIntact, NumEntriesRecovered, NumEntriesIrrecoverable, NumEntriesUnreadable;
		public int NumHistoriesTotal, NumHistoriesIntact, NumHistoriesRegenerated;
		public int NumModLogsTotal, NumModLogsIntact, NumModLogsRegenerated;
		public int TermbaseBytesBefore, TermbaseBytesAfter;
		public long TermbaseBytesToBackup;
		public long TermbaseBytesBackedUp;
	}
}
