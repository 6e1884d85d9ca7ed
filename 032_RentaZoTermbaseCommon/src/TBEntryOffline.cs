/*
 * Pairs a current entry with the original it is based on. The one-argument Create sets Original to
 * null.
 */
using System;

namespace RentaZo.Termbase.Common
{
	[Serializable()]
	public struct TBEntryOffline
	{
		public TBEntry Current;
		public TBEntry Original;

		public TBEntryOffline(TBEntry current, TBEntry original)
		{
			Current = current;
			Original = original;
		}

		public static TBEntryOffline Create(TBEntry current, TBEntry original)
		{
			return new TBEntryOffline(current, original);
		}

		public static TBEntryOffline Create(TBEntry current)
		{
			return new TBEntryOffline(current, null);
		}
	}
}
