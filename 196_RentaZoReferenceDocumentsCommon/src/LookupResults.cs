/*
 * Carries the results of a lookup, with optional exceptions, through the compact byte format.
 * Results is always written; Exceptions is written only when flag 1 is set, each exception in
 * binary form, and a load with the flag clear leaves Exceptions null.
 */
using RentaZo.CoreStructures;
using System;
using Bridarix.Utils.Serialization;

namespace RentaZo.ReferenceDocuments.Common
{
    public class LookupResults : ICompactSerializable
    {
        public CorpusSegmentLookupResult[] Results;
        public Exception[] Exceptions;

        #region ICompactSerializable Members

		public LookupResults()
		{
		}

		public void CompactSave(ByteBuffer buf)
		{
			CompactSerializationHelper h = new CompactSerializationHelper(buf, false, false);
			if (this.Exceptions != null)
				h.SetFlag(1);

			h.SaveFlags();

			buf.CompactSaveArray<CorpusSegmentLookupResult>(this.Results, false);
			if (this.Exceptions != null)
				buf.CompactSaveArray<Exception>(this.Exceptions, false, delegate(Exception e, ByteBuffer b) { b.WriteBinary(e); });

		}

		public LookupResults(ByteBuffer buf)
		{
			CompactSerializationHelper h = new CompactSerializationHelper(buf);
			this.Results = buf.CreateAndCompactLoadArray<CorpusSegmentLookupResult>(
				false,
				delegate(ByteBuffer b) { return new CorpusSegmentLookupResult(b); });

			// The exceptions are read after Results, matching the save order, so the two sides
			// must stay in step.
			if (h.IsFlagSet(1))
				this.Exceptions = buf.CreateAndCompactLoadArray<Exception>(
					false,
					delegate(ByteBuffer b) { return b.ReadBinary<Exception>(); });

			if (h.GetSkipBytes())
				h.SkipToEndOfSkipRegion();

		}

        #endregion
    }
}
