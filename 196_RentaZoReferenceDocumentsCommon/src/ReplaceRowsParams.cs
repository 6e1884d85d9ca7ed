/*
 * Carries storage diff ranges for replacing rows through the compact byte format. The public
 * constructor rejects a null array or any null element, so an instance built that way holds no
 * null; an empty array is allowed. Saving writes only the flags and the array, and loading reads
 * them back in that order.
 */
using System;
using Bridarix.Utils.Serialization;

namespace RentaZo.ReferenceDocuments.Common
{
	public class ReplaceRowsParams
	{
		public readonly StorageDiffRange[] Diffs;

		public ReplaceRowsParams(StorageDiffRange[] diffs)
		{
			if (diffs == null)
				throw new ArgumentNullException("diffs");
			foreach (StorageDiffRange i in diffs)
				if (i == null)
					throw new ArgumentNullException("diffs", "No array element must be null.");

			this.Diffs = diffs;
		}

		#region ICompactSerializable Members

		public void CompactSave(ByteBuffer buf)
		{
			CompactSerializationHelper h = new CompactSerializationHelper(buf, false, false);

			h.SaveFlags();

			buf.CompactSaveArray<StorageDiffRange>(this.Diffs, false);
		}

		public ReplaceRowsParams(ByteBuffer buf)
		{
			CompactSerializationHelper h = new CompactSerializationHelper(buf);

			this.Diffs = buf.CreateAndCompactLoadArray<StorageDiffRange>(
				false,
				delegate(ByteBuffer b) { return new StorageDiffRange(b); });

			if (h.GetSkipBytes())
				h.SkipToEndOfSkipRegion();
		}
		#endregion
	}
}
