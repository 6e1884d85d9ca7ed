/*
 * Holds the LSC hits and TM name behind one merged lookup item and round-trips them through the
 * compact binary format. CompactSave writes a flag set, then the hit array only when it exists,
 * then the name. The ByteBuffer constructor reads the same fields in the same order, so both sides
 * must change together.
 */
using Bridarix.Utils.Serialization;
using RentaZo.CoreStructures;
using System;

namespace RentaZo.TranslationMemory.Common
{
    /// <summary>
    /// Merged lookup item, that can be used to construct a lookup result in a 
    /// consistent way with the other TM providers.
    /// </summary>
    public class LookupSourceInfo : ICompactSerializable
    {
        public LSCHit[] LSCHits;
        public String TMName;

        /// <summary>
        /// Assembles the SourceInfo container class.
        /// </summary>
        public LookupSourceInfo(LSCHit[] lscHits, String tmName)
        {
            LSCHits = lscHits;
            TMName = tmName;
        }

        #region ICompactSerializable Members

        public void CompactSave(ByteBuffer buf)
        {
            CompactSerializationHelper helper = new CompactSerializationHelper(buf, false);
            // Flag 1 records whether the hit array exists. A null array is written as nothing at
            // all, and the reader uses the flag to know whether an array follows.
            if (LSCHits != null)
            {
                helper.SetFlag(1);
            }

            helper.SaveFlags();
            if (LSCHits != null)
            {
                buf.CompactSaveArray(LSCHits, false);
            }

            buf.WriteString(TMName);
        }

        public LookupSourceInfo(ByteBuffer buf)
        {
            CompactSerializationHelper helper = new CompactSerializationHelper(buf);
            if (helper.IsFlagSet(1))
            {
                // An array is loaded only when flag 1 is set. Otherwise LSCHits stays null,
                // matching what was saved.
                LSCHits = buf.CreateAndCompactLoadArray(false, delegate (ByteBuffer b) { return new LSCHit(b); });
            }

            TMName = buf.ReadString();

            // When the helper reports skip bytes, the rest of that region is skipped instead of
            // read.
            if (helper.GetSkipBytes())
            {
                helper.SkipToEndOfSkipRegion();
            }
        }

        #endregion
    }
}
