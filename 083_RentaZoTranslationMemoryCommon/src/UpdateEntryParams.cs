/*
 * Carries one TM entry for an update and serializes it compactly as an empty flag header followed
 * by the entry; the reader passes over any skip region after the entry.
 */
using Bridarix.Utils.Serialization;

namespace RentaZo.TranslationMemory.Common
{
	public class UpdateEntryParams : ICompactSerializable
	{
		public TMEntry Entry;

		public UpdateEntryParams()
		{
		}

		#region ICompactSerializable Members

		public void CompactSave(ByteBuffer buf)
		{
      var csh = new CompactSerializationHelper(buf, false, false);
      csh.SaveFlags();
			Entry.CompactSave(buf);
		}

		public UpdateEntryParams(ByteBuffer buf)
		{
      var csh = new CompactSerializationHelper(buf);
			Entry = new TMEntry(buf);
      if (csh.GetSkipBytes())
      {
        csh.SkipToEndOfSkipRegion();
      }
		}

		#endregion

	}
}
