/*
 * Pairs a compiled regex with the number type that any match of it is reported as.
 */
using System.Text.RegularExpressions;

namespace RentaZo.TranslationEnvironment.Common.Numbers
{
    public class NumberLookupPattern
    {
        public NumberLookupPattern(Regex pattern, NumberHit.NumberType numberType)
        {
            this.Pattern = pattern;
            this.NumberType = numberType;
        }

        public Regex Pattern { get; }
        public NumberHit.NumberType NumberType { get; }
    }
}
