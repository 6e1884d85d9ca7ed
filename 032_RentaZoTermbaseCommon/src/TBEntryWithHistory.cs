/*
 * A serializable pair of an entry and an array of its atomic modification records, with no logic
 * of its own.
 */
using System;

namespace RentaZo.Termbase.Common
{
	[Serializable()]
	 public class TBEntryWithHistory
	{
		private TBEntry tbEntry;
		public TBEntry TBEntry
		{
			get { return tbEntry; }
			set { tbEntry = value; }
		}

		private TBEntryAtomicModificationEx[] tbEntryHistory;
		public TBEntryAtomicModificationEx[] TBEntryHistory
		{
			get { return tbEntryHistory; }
			set { tbEntryHistory = value; }
		}
	}
}
