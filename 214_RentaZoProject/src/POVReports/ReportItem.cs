/*
 * Holds six source-side counts: segments, characters, words, tags, non-Asian words and Asian
 * characters. These are filled from one of three count-entry types through CreateFrom. Items are
 * combined with Add or +, subtracted with Minus and turned into a percentage of a total with
 * GetPercent. CompactSave and the ByteBuffer constructor write and read the six counts in one
 * fixed order after the helper's flags, and negative counts are written as zero.
 */
using System;
using Bridarix.Utils.Serialization;

namespace RentaZo.Project.POVReports
{
    [Serializable]
    public class ReportItem : ICompactSerializable
    {
        /// <summary>
        /// Public mutable fields; Minus can make any of them negative.
        /// </summary>
        public int SegmentCount, SourceCharCount, SourceWordCount, SourceTagCount, SourceNonAsianWordCount, SourceAsianCharCount;

        /// <summary>
        /// Used by Minus, which sets all six fields in its initializer.
        /// </summary>
        internal ReportItem()
        {
        }

        public ReportItem(int segmentCount, int sourceCharCount, int sourceWordCount, int sourceTagCount, int sourceNonAsianWordCount, int sourceAsianCharCount)
        {
            this.SegmentCount = segmentCount;
            this.SourceCharCount = sourceCharCount;
            this.SourceWordCount = sourceWordCount;
            this.SourceTagCount = sourceTagCount;
            this.SourceNonAsianWordCount = sourceNonAsianWordCount;
            this.SourceAsianCharCount = sourceAsianCharCount;
        }

        public static ReportItem CreateFrom(AnalysisInfo.AnalysisInfoEntry info)
        {
            return new ReportItem(info.SegmentCount, info.SourceCharCount, info.SourceWordCount, info.SourceTagCount, info.SourceNonAsianWordCount, info.SourceAsianCharCount);
        }

        public static ReportItem CreateFrom(CountInfo.CountInfoEntry info)
        {
            return new ReportItem(info.SegmentCount, info.SourceCharCount, info.SourceWordCount, info.SourceTagCount, info.SourceNonAsianWordCount, info.SourceAsianCharCount);
        }

        public static ReportItem CreateFrom(StatisticsResult.CountInfoBase info)
        {
            return new ReportItem(info.SegmentCount, info.SourceCharCount, info.SourceWordCount, info.SourceTagCount, info.SourceNonAsianWordCount, info.SourceAsianCharCount);
        }

        /// <summary>
        /// Returns floor(100 * count / totalCount) for the count the mode selects, so 7 segments of
        /// 30 give floor(23.33) = 23. A zero count returns 0 whatever the total, but a nonzero
        /// count needs a nonzero total. A count above the total gives more than 100, and a negative
        /// count rounds down, so -1 of 3 gives -34. Any other mode returns 0.
        /// </summary>
        public int GetPercent(ReportCalculationMode reportCalculationMode, int totalCount)
        {
            switch (reportCalculationMode)
            {
                case ReportCalculationMode.Segments:
                    return this.SegmentCount == 0 ? 0 : (int)Math.Floor(100d * this.SegmentCount / totalCount);
                case ReportCalculationMode.Words:
                    return this.SourceWordCount == 0 ? 0 : (int)Math.Floor(100d * this.SourceWordCount / totalCount);
                case ReportCalculationMode.Characters:
                    return this.SourceCharCount == 0 ? 0 : (int)Math.Floor(100d * this.SourceCharCount / totalCount);
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Changes this item in place, field by field; other must not be null.
        /// </summary>
        internal void Add(ReportItem other)
        {
            this.SegmentCount += other.SegmentCount;
            this.SourceCharCount += other.SourceCharCount;
            this.SourceWordCount += other.SourceWordCount;
            this.SourceTagCount += other.SourceTagCount;
            this.SourceAsianCharCount += other.SourceAsianCharCount;
            this.SourceNonAsianWordCount += other.SourceNonAsianWordCount;
        }

        /// <summary>
        /// Returns a new item and leaves both inputs unchanged; any field where b exceeds a comes
        /// out negative, and CompactSave later writes it as 0.
        /// </summary>
        internal static ReportItem Minus(ReportItem a, ReportItem b)
        {
            return new ReportItem()
            {
                SegmentCount = a.SegmentCount - b.SegmentCount,
                SourceAsianCharCount = a.SourceAsianCharCount - b.SourceAsianCharCount,
                SourceCharCount = a.SourceCharCount - b.SourceCharCount,
                SourceNonAsianWordCount = a.SourceNonAsianWordCount - b.SourceNonAsianWordCount,
                SourceTagCount = a.SourceTagCount - b.SourceTagCount,
                SourceWordCount = a.SourceWordCount - b.SourceWordCount
            };
        }

        /// <summary>
        /// Copies a and then adds b, so neither operand is changed.
        /// </summary>
        public static ReportItem operator +(ReportItem a, ReportItem b)
        {
            ReportItem result = new ReportItem(a.SegmentCount, a.SourceCharCount, a.SourceWordCount, a.SourceTagCount, a.SourceNonAsianWordCount, a.SourceAsianCharCount);
            result.Add(b);
            return result;
        }

        #region ICompactSerializable Members
        /// <summary>
        /// The six writes must stay in the order the ByteBuffer constructor reads them; no flag is
        /// set before SaveFlags.
        /// </summary>
        public void CompactSave(ByteBuffer buf)
        {
            var helper = new CompactSerializationHelper(buf, false, false);
            helper.SaveFlags();
            writeValueSafe(buf, this.SegmentCount);
            writeValueSafe(buf, this.SourceCharCount);
            writeValueSafe(buf, this.SourceWordCount);
            writeValueSafe(buf, this.SourceTagCount);
            writeValueSafe(buf, this.SourceNonAsianWordCount);
            writeValueSafe(buf, this.SourceAsianCharCount);
        }

        /// <summary>
        /// Clamps to zero, so a negative count such as -5 from Minus is saved as 0 and reads back
        /// as 0.
        /// </summary>
        private void writeValueSafe(ByteBuffer buf, int value)
        {
            if (value < 0) value = 0;
            buf.WriteCompactNumber(value);
        }

        /// <summary>
        /// The helper is created before the six reads, mirroring the SaveFlags call that precedes
        /// the six writes in CompactSave.
        /// </summary>
        public ReportItem(ByteBuffer buf)
        {
            var helper = new CompactSerializationHelper(buf); //Not setting seriessize to avoid overflowing buffer on fuzzy match classes
            this.SegmentCount = buf.ReadCompactNumber();
            this.SourceCharCount = buf.ReadCompactNumber();
            this.SourceWordCount = buf.ReadCompactNumber();
            this.SourceTagCount = buf.ReadCompactNumber();
            this.SourceNonAsianWordCount = buf.ReadCompactNumber();
            this.SourceAsianCharCount = buf.ReadCompactNumber();

            if (helper.GetSkipBytes()) //preliminary deserialization for future new data structures
                helper.SkipToEndOfSkipRegion();
        }
        #endregion
    }
}
