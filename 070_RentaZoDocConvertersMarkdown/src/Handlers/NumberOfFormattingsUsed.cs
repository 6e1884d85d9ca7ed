/*
 * Tallies how many italic and bold runs used asterisks versus underscores. Callers build it empty
 * or with starting counts and then call IncrementWithOne once per run, which maps each
 * FormattingType to exactly one of the four counters.
 */
namespace RentaZo.DocConverters.Markdown.Handlers
{
    internal class NumberOfFormattingsUsed
    {
        public int BoldWithAsteriskCount { get; set; }
        public int BoldWithUnderscoreCount { get; set; }
        public int ItalicWithAsteriskCount { get; set; }
        public int ItalicWithUnderscoreCount { get; set; }

        /// <summary>
        /// All four counts start at zero.
        /// </summary>
        public NumberOfFormattingsUsed() { }

        public NumberOfFormattingsUsed(int boldWithAsteriskCount, int boldWithUnderscoreCount,
                                        int italicWithAsteriskCount, int italicWithUnderscoreCount)
        {
            BoldWithAsteriskCount = boldWithAsteriskCount;
            BoldWithUnderscoreCount = boldWithUnderscoreCount;
            ItalicWithAsteriskCount = italicWithAsteriskCount;
            ItalicWithUnderscoreCount = italicWithUnderscoreCount;
        }

        /// <summary>
        /// A single delimiter counts as italic and a double one as bold. For example,
        /// DoubleUnderline adds 1 to BoldWithUnderscoreCount. None, or any other value, changes
        /// nothing.
        /// </summary>
        public void IncrementWithOne(FormattingType formattingType)
        {
            switch (formattingType)
            {
                case FormattingType.SingleAsterisk: ItalicWithAsteriskCount += 1; break;
                case FormattingType.SingleUnderline: ItalicWithUnderscoreCount += 1; break;
                case FormattingType.DoubleAsterisk: BoldWithAsteriskCount += 1; break;
                case FormattingType.DoubleUnderline: BoldWithUnderscoreCount += 1; break;
            }
        }
    }
}
