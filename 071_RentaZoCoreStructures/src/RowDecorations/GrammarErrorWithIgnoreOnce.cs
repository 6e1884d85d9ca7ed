/*
 * Represents a grammar error span with an ignore flag that can only be switched on. It also
 * converts cached spelling and grammar errors into such spans, keeping only the grammar ones.
 */
using System.Collections.Generic;


namespace RentaZo.CoreStructures.RowDecorations
{
    /// <summary>
    /// The class implements a spelling/grammar error
    /// Has properties: start, lengh, ignoreOnce
    /// </summary>
    public  class GrammarErrorWithIgnoreOnce
    {
        public int Start { get; private set; }
        public int Length { get; private set; }
        public bool IgnoreOnce { get; private set; }

        public GrammarErrorWithIgnoreOnce(int start, int length, bool ignoreOnce = false)
        {
            Start = start;
            Length = length;
            IgnoreOnce = ignoreOnce;
        }

        /// <summary>
        /// No member clears the flag again, so once ignored an instance stays ignored.
        /// </summary>
        public void SetGrammarIgnored()
        {
            IgnoreOnce = true;
        }

        public static List<GrammarErrorWithIgnoreOnce> CreateGrammarErrorWithIgnoreOnceFromCachedSpellingErrorList(List<CachedSpellingError> cseList)
        {
            var listToReturn = new List<GrammarErrorWithIgnoreOnce>();

            foreach(var cse in cseList)
            {
                // Spelling-only entries are dropped, and each kept entry starts with IgnoreOnce
                // false.
                if (cse.IsGrammar)
                    listToReturn.Add(new GrammarErrorWithIgnoreOnce(cse.Start, cse.Length));
            }

            return listToReturn;
        }
    }
}
