/*
 * Stores a start and length pair, copies single ranges or whole lists, and saves and loads them
 * through the compact serialization helper.
 */
using System.Collections.Generic;
using Bridarix.Utils;
using Bridarix.Utils.Serialization;
using RentaZo.Languages;

namespace RentaZo.CoreStructures
{
    public class RangeInfo : ICompactSerializable
    {
        public int Start;
        public int Length;

        public RangeInfo(int start, int length)
        {
            Start = start;
            Length = length;
        }

        #region staff
        public RangeInfo Clone()
        {
            return new RangeInfo(Start, Length);
        }

        /// <summary>
        /// Each element is cloned into a new list, so changing a copy leaves the originals
        /// untouched; a null list or a null element throws NullReferenceException.
        /// </summary>
        public static List<RangeInfo> CreateCopyList(IList<RangeInfo> ranges)
        {
            List<RangeInfo> result = new List<RangeInfo>();
            foreach (RangeInfo ri in ranges)
                result.Add(ri.Clone());
            return result;
        }
        #endregion

        #region ICompactSerializable
        public void CompactSave(ByteBuffer buf)
        {
            // No flags are set, but the flag header is still written so the reading constructor's
            // helper finds it before the two numbers.
            CompactSerializationHelper chelp = new CompactSerializationHelper(buf, false);

            chelp.SaveFlags();

            buf.WriteCompactNumber(Start);
            buf.WriteCompactNumber(Length);
        }

        public RangeInfo(ByteBuffer buf)
        {
            CompactSerializationHelper chelp = new CompactSerializationHelper(buf);

            Start = buf.ReadCompactNumber();
            Length = buf.ReadCompactNumber();

            if (chelp.GetSkipBytes())
                chelp.SkipToEndOfSkipRegion();
        }
        #endregion
    }
}
