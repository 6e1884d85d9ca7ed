/*
 * Stores one range of rows made when a document is divided: its index among the ranges, its first
 * and last 1-based row numbers, and totals of unlocked rows, characters and words, plus its share
 * of the document as a percent. The constructor sets every value, and later changes to the bounds
 * do not update the stored totals.
 */
namespace RentaZo.Project
{
    public class DividedDocumentDetailedRangeInfo
    {
        private int rangeIndex;
        private int startingSegment;
        private int endingSegment;
        private int charCount;
        private int wordCount;
        private int unlockedSegmentCount;
        private double contentPercent;

        /// <summary>
        /// The unlocked count comes before the character and word counts, and the percent defaults
        /// to 0.
        /// </summary>
        public DividedDocumentDetailedRangeInfo(int rangeIndex, int startingSegment, int endingSegment, int unlockedSegmentCount, int charCount, int wordCount, double contentPercent = 0)
        {
            this.rangeIndex = rangeIndex;
            this.startingSegment = startingSegment;
            this.endingSegment = endingSegment;
            this.charCount = charCount;
            this.wordCount = wordCount;
            this.contentPercent = contentPercent;
            this.unlockedSegmentCount = unlockedSegmentCount;
        }

        public int RangeIndex
        {
            get { return rangeIndex; }
            set { rangeIndex = value; }
        }

        public int StartingSegment
        {
            get { return startingSegment; }
            set { startingSegment = value; }
        }

        public int EndingSegment
        {
            get { return endingSegment; }
            set { endingSegment = value; }
        }

        public string SegmentRangeText
        {
            get { return startingSegment.ToString() + " - " + endingSegment.ToString(); }
        }

        public int RowCount
        {
            // Both ends are inclusive, so rows 10 - 14 give 5, and locked rows are counted too.
            get { return endingSegment - startingSegment + 1; }
        }

        public int SegmentCountUnlocked
        {
            get { return unlockedSegmentCount; }
            set { unlockedSegmentCount = value; }
        }

        public int CharCount
        {
            get { return charCount; }
            set { charCount = value; }
        }

        public int WordCount
        {
            get { return wordCount; }
            set { wordCount = value; }
        }

        public string ContentPercentAsString
        {
            // Keeps at most four decimals and drops trailing zeros, so 12.5 shows as "12.5".
            get { return string.Format("{0:0.####}", contentPercent); }
        }

        public double ContentPercent
        {
            get { return contentPercent; }
            set { contentPercent = value; }
        }

    }
}
