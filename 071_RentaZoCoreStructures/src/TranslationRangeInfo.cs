/*
 * Keeps a start, a length and a score for a translated range, clones single ranges or whole lists,
 * and saves them compactly. Start and length are written as plain numbers. The score goes into a
 * skip region, which the reader opens only when the helper reports one.
 */
using System.Collections.Generic;
using Bridarix.Utils;
using Bridarix.Utils.Serialization;
using RentaZo.Languages;

namespace RentaZo.CoreStructures
{
    /// <summary>
    /// Used for example in translation memory changes
    /// "Score" is the % likelihood of a translated range; if it doesn't apply, the value is zero.
    /// </summary>
    public class TranslationRangeInfo : ICompactSerializable
    {
        public int Start;
        public int Length;
        public double Score;

        public TranslationRangeInfo(int start, int length, double score)
        {
            Start = start;
            Length = length;
            Score = score;
        }

        #region staff
        public TranslationRangeInfo Clone()
        {
            return new TranslationRangeInfo(Start, Length, Score);
        }

        /// <summary>
        /// Every element is cloned, so the copies are independent of the originals; a null list or
        /// a null element throws NullReferenceException.
        /// </summary>
        public static List<TranslationRangeInfo> CreateCopyList(IList<TranslationRangeInfo> ranges)
        {
            List<TranslationRangeInfo> result = new List<TranslationRangeInfo>();
            foreach (TranslationRangeInfo ri in ranges)
                result.Add(ri.Clone());
            return result;
        }
        #endregion

        #region ICompactSerializable
        public void CompactSave(ByteBuffer buf)
        {
            CompactSerializationHelper chelp = new CompactSerializationHelper(buf, true, false);

            chelp.SaveFlags();

            buf.WriteCompactNumber(Start);
            buf.WriteCompactNumber(Length);

            chelp.StartSkipBytesRegion();
            // Score is narrowed to float, so it loads back with single precision.
            buf.WriteFloat((float)Score);
            chelp.EndSkipBytesRegion();
        }

        public TranslationRangeInfo(ByteBuffer buf)
        {
            CompactSerializationHelper chelp = new CompactSerializationHelper(buf);

            Start = buf.ReadCompactNumber();
            Length = buf.ReadCompactNumber();

            // Without a reported skip region, Score keeps its default of 0.
            if (chelp.GetSkipBytes())
            {
                Score = buf.ReadFloat();

                chelp.SkipToEndOfSkipRegion();
            }
        }
        #endregion
    }
}
