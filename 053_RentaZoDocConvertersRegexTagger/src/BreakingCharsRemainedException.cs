// Written from its caller (no part holds it): the taggers' error when tabs or line breaks are left in a segment after
// all rules ran (the tagger then gives no partly tagged segment).
using System;

namespace RentaZo.DocConverters.RegexTagger
{
    [Serializable]
    public class BreakingCharsRemainedException : Exception
    {
        public BreakingCharsRemainedException(string message)
            : base(message)
        {
        }
    }
}
