/*
 * Holds one Word range and a movable window of words inside it, given by 1-based StartingWordIndex
 * and EndingWordIndex, and turns that window into the plain text it covers. The constructor reads
 * the range text and each word's start and end position once into arrays, so the many TextToCheck
 * reads made while the window narrows use cached positions; only indexes outside 1..WordCount go
 * to Word's own Words collection.
 */
using Word = Microsoft.Office.Interop.Word;

namespace RentaZo.MSWordGC
{
    public class GrammarCheckingScope
    {
        readonly Word.Range wholeRange;
        string textToCheck;
        public int StartingWordIndex;
        public int EndingWordIndex;

        readonly string wholeRangeText;
        readonly int wordCount;
        readonly int[] wordStarts;
        readonly int[] wordEnds;

        public int WordCount => wordCount;


        public string TextToCheck
        {
            get
            {
                // An inverted window yields an empty string, which callers treat as error-free and
                // so use to end their narrowing loops.
                if (EndingWordIndex < StartingWordIndex) return textToCheck = "";
                // Word positions are document positions, so when the range does not begin at 0 the
                // start of word 1 is subtracted to get offsets into the range text; for a range
                // beginning at 10 with word 3 starting at 18, the substring starts at 8.
                if (GetWordStart(1) > 0)
                {
                    var secondWordStart = GetWordStart(1);
                    return textToCheck = wholeRangeText.Substring(
                        GetWordStart(StartingWordIndex) - secondWordStart,
                        GetWordEnd(EndingWordIndex) - GetWordStart(StartingWordIndex));
                }

                return textToCheck = wholeRangeText.Substring(GetWordStart(StartingWordIndex),
                    GetWordEnd(EndingWordIndex) - GetWordStart(StartingWordIndex));
            }
        }

        public GrammarCheckingScope(int startingWordIndex, int endingWordIndex, string textToCheck, Word.Range range)
        {
            StartingWordIndex = startingWordIndex;
            EndingWordIndex = endingWordIndex;
            this.textToCheck = textToCheck;
            wholeRange = range;
            wholeRangeText = range.Text;
            var words = range.Words;
            wordCount = words.Count;
            // Slot 0 is left unused so the arrays can be indexed with Word's 1-based word numbers.
            wordStarts = new int[wordCount + 1];
            wordEnds = new int[wordCount + 1];
            var index = 1;
            foreach (Word.Range word in words)
            {
                if (index > wordCount) break;
                wordStarts[index] = word.Start;
                wordEnds[index] = word.End;
                index++;
            }

            // Fills any words the enumeration did not reach by indexed access, so every slot from
            // 1 to wordCount is set.
            for (; index <= wordCount; index++)
            {
                wordStarts[index] = words[index].Start;
                wordEnds[index] = words[index].End;
            }
        }

        public int GetWordStart(int index)
        {
            if (index < 1 || index > wordCount)
            {
                return wholeRange.Words[index].Start;
            }

            return wordStarts[index];
        }

        public int GetWordEnd(int index)
        {
            if (index < 1 || index > wordCount)
            {
                return wholeRange.Words[index].End;
            }

            return wordEnds[index];
        }
    }
}
