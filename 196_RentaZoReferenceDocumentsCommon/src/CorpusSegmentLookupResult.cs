/*
 * Carries the hits of a corpus segment lookup as two arrays, one of CorpusHit and one of LSCHit,
 * and writes and reads them in the compact binary format. Flags 1 and 2 record which arrays are
 * non-null, and each array is written only when its flag is set.
 */
using Bridarix.Utils.Serialization;
using RentaZo.CoreStructures;
using System;

namespace RentaZo.ReferenceDocuments.Common
{
	[Serializable]
	public class CorpusSegmentLookupResult : ICompactSerializable
	{
		public CorpusHit[] CorpusHits;

		public LSCHit[] LSCHits;

		/// <summary>
		/// Starts with empty arrays rather than null.
		/// </summary>
		public CorpusSegmentLookupResult()
		{
			CorpusHits = new CorpusHit[0];
			LSCHits = new LSCHit[0];
		}

		public void CompactSave(ByteBuffer buf)
		{
			CompactSerializationHelper compactSerializationHelper = new CompactSerializationHelper(buf, false, false);
			if (CorpusHits != null)
			{
				compactSerializationHelper.SetFlag(1);
			}
			if (LSCHits != null)
			{
				compactSerializationHelper.SetFlag(2);
			}
			compactSerializationHelper.SaveFlags();
			if (CorpusHits != null)
			{
				buf.CompactSaveArray(CorpusHits);
			}
			if (LSCHits != null)
			{
				buf.CompactSaveArray(LSCHits);
			}
		}

		/// <summary>
		/// This constructor does not chain to the parameterless one, so an array whose flag is
		/// clear stays null after loading.
		/// </summary>
		public CorpusSegmentLookupResult(ByteBuffer buf)
		{
			CompactSerializationHelper compactSerializationHelper = new CompactSerializationHelper(buf);
			if (compactSerializationHelper.IsFlagSet(1))
			{
				CorpusHits = buf.CreateAndCompactLoadArray(false, (ByteBuffer b) => new CorpusHit(b));
			}
			if (compactSerializationHelper.IsFlagSet(2))
			{
				LSCHits = buf.CreateAndCompactLoadArray(false, (ByteBuffer b) => new LSCHit(b));
			}
			// If the data holds a skip region, its remaining bytes are skipped.
			if (compactSerializationHelper.GetSkipBytes())
			{
				compactSerializationHelper.SkipToEndOfSkipRegion();
			}
		}
	}
}
