/*
 * Carries concordance results through the compact byte format, keeping a null Results apart from
 * an empty one.
 */
using RentaZo.CoreStructures;
using Bridarix.Utils.Serialization;

namespace RentaZo.ReferenceDocuments.Common
{
	public class ConcordanceResults:ICompactSerializable
	{
		public ConcordanceResult[] Results;

		#region ICompactSerializable Members

		public ConcordanceResults()
		{
		}

		public void CompactSave(ByteBuffer buf)
		{
			CompactSerializationHelper h = new CompactSerializationHelper(buf, false, false);
			// Flag 1 records whether Results exists; on load a clear flag leaves Results null,
			// while an empty array comes back as an empty array.
			if (this.Results != null)
				h.SetFlag(1);

			h.SaveFlags();

			if (this.Results != null)
				buf.CompactSaveArray<ConcordanceResult>(Results, true);


		}

		public ConcordanceResults(ByteBuffer buf)
		{
			CompactSerializationHelper h = new CompactSerializationHelper(buf);

			if (h.IsFlagSet(1))
				this.Results = buf.CreateAndCompactLoadArray<ConcordanceResult>(
					true,
					delegate(ByteBuffer b) { return new ConcordanceResult(b); });

			if (h.GetSkipBytes())
				h.SkipToEndOfSkipRegion();

		}

		#endregion

	}
}
