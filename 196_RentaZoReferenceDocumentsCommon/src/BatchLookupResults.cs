/*
 * Moves a two-dimensional grid of hit arrays, where any cell may be null, through the compact byte
 * format. The saver writes both dimensions, then one bit per cell marking nulls, then only the
 * non-null cells in row-major order. The loader rebuilds the grid from the dimensions and reads a
 * cell only where its bit is clear.
 */
using RentaZo.CoreStructures;
using Bridarix.Utils.Serialization;

namespace RentaZo.ReferenceDocuments.Common
{
	public class BatchLookupResults:ICompactSerializable
	{
		public CorpusHit[,][] Hits;

		#region ICompactSerializable Members

		public BatchLookupResults()
		{
		}

		public void CompactSave(ByteBuffer buf)
		{
			CompactSerializationHelper h = new CompactSerializationHelper(buf, false, false);
		

			h.SaveFlags();

			buf.WriteCompactNumber(this.Hits.GetLength(0));
			buf.WriteCompactNumber(this.Hits.GetLength(1));

			// Cell (i, j) maps to bit i * columns + j; in a 2 by 3 grid, cell (1, 2) is bit 1 * 3
			// + 2 = 5.
			BitArray HitNulls = new BitArray(this.Hits.GetLength(0)*this.Hits.GetLength(1));

			for (int i=0; i<this.Hits.GetLength(0); i++)
			  for (int j=0; j<this.Hits.GetLength(1); j++)
				if (this.Hits[i,j] == null)
				    HitNulls.SetFlag(i * this.Hits.GetLength(1)  + j);

			HitNulls.Save(buf);

			for (int i=0; i<this.Hits.GetLength(0); i++)
			  for (int j=0; j<this.Hits.GetLength(1); j++)
				if (this.Hits[i, j] != null)
			   buf.CompactSaveArray<CorpusHit>(Hits[i,j], false);

		}

		public BatchLookupResults(ByteBuffer buf)
		{
			CompactSerializationHelper h = new CompactSerializationHelper(buf);

			int i = buf.ReadCompactNumber();
			int j = buf.ReadCompactNumber();

			BitArray HitNulls = new BitArray(buf, i * j);

			this.Hits = new CorpusHit[i,j][];
			for (int k=0; k<this.Hits.GetLength(0); k++)
				for (int l=0; l<this.Hits.GetLength(1); l++)
					if (!HitNulls.IsFlagSet(k * this.Hits.GetLength(1) + l))
					    this.Hits[k, l] = buf.CreateAndCompactLoadArray<CorpusHit>(
						    false,
						    delegate(ByteBuffer b) { return new CorpusHit(b); });

			if (h.GetSkipBytes())
				h.SkipToEndOfSkipRegion();

		}

		#endregion
	}
}
