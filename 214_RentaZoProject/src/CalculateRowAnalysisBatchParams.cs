/*
 * Bundles five integer counts into one object that can be passed as a single value; the
 * constructor copies each argument unchanged into the public field of matching name.
 */
using RentaZo.CoreStructures;

namespace RentaZo.Project
{
    internal class CalculateRowAnalysisBatchParams
    {
        public int i;
        public int WordCount;
        public int CharCount;
        public int NonAsianWordCount;
        public int AsianCharCount;

        public CalculateRowAnalysisBatchParams(int i, int wordCount, int charCount, int nonAsianWordCount, int asianCharCount)
        {
            this.i = i;
            this.WordCount = wordCount;
            this.CharCount = charCount;
            this.NonAsianWordCount = nonAsianWordCount;
            this.AsianCharCount = asianCharCount;
        }
    }
}
