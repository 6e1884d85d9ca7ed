/*
 * Wraps a run of text, with its length, start, text, font, sub-ranges and search. Characters and
 * Find return new wrappers over the ranges the interop object returns, so calls can be chained to
 * narrow a range.
 */
namespace RentaZo.DocConverters.PowerPointInteropWrappers
{
    public class TextRangeWrapper
    {
        private readonly MsPPT9.Interop.TextRange textRange;

        public TextRangeWrapper(MsPPT9.Interop.TextRange textRange)
        {
            this.textRange = textRange;
        }

        public int Length
        {
            get { return textRange.Length; }
        }

        public string Text
        {
            get { return textRange.Text; }
            set { textRange.Text = value; }
        }

        /// <summary>
        /// start and length pass to the interop call unchanged, with no range check here.
        /// </summary>
        public TextRangeWrapper Characters(int start, int length)
        {
            return new TextRangeWrapper(textRange.Characters(start, length));
        }

        public int Start
        {
            get { return textRange.Start; }
        }

        public FontWrapper Font
        {
            get
            {
                return new FontWrapper(textRange.Font);
            }
        }

        /// <summary>
        /// after is a character position passed unchanged, and the two flags are cast to interop
        /// tri-state values; the interop result is wrapped as returned.
        /// </summary>
        public TextRangeWrapper Find(
            string findWhat, int after, MsoTriStateWrapper matchCase, MsoTriStateWrapper wholeWords)
        {
            return new TextRangeWrapper(
                textRange.Find(findWhat, after, matchCase.ToOriginal(), wholeWords.ToOriginal())
            );
        }
    }
}
