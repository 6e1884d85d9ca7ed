/*
 * Holds the filter list and the penalty switch for TM settings, and reads and writes them in the
 * compact flag layout. Flag 1 marks a saved filter list and flag 2 the penalty switch.
 */
using System.Collections.Generic;
using Bridarix.Utils.Serialization;

namespace RentaZo.TranslationMemory.Common
{
	[System.Serializable]
	public partial class TMSettingsFilter : ICompactSerializable
	{
		public bool SoftFiltersAddUpPenalty;
		public List<TMFilter> TMFilters = new List<TMFilter>();

		public TMSettingsFilter()
		{
		}

		public void CompactSave(ByteBuffer buf)
		{
			CompactSerializationHelper hlp = new CompactSerializationHelper(buf, false, false);

			if (TMFilters != null)
				hlp.SetFlag(1);

			if (SoftFiltersAddUpPenalty)
				hlp.SetFlag(2);

			hlp.SaveFlags();

			if (TMFilters != null)
				buf.CompactSaveArray(TMFilters, false);
		}

		public TMSettingsFilter(ByteBuffer buf)
		{
			CompactSerializationHelper hlp = new CompactSerializationHelper(buf);

			SoftFiltersAddUpPenalty = hlp.IsFlagSet(2);

			// Without flag 1, TMFilters keeps its empty initial list; a skip region, if present,
			// is passed over.
			if (hlp.IsFlagSet(1))
				TMFilters = new List<TMFilter>(buf.CreateAndCompactLoadArray<TMFilter>(false, ((b) => { return new TMFilter(b); })));

			if (hlp.GetSkipBytes())
				hlp.SkipToEndOfSkipRegion();
		}
	}
}
