/*
 * Flags number hits of the two mixed types that contain a word; every other type returns false.
 */
using System.Text.RegularExpressions;

namespace RentaZo.TranslationEnvironment.Common.Numbers
{
    class WordInNumberRecognizer : IWordInNumberRecognizer
    {
        public bool ContainsWord(string hit, NumberHit.NumberType type)
        {
            switch (type)
            {
                case NumberHit.NumberType.MixedAnything:
                case NumberHit.NumberType.VeryLowPriorityMixed:
                    return wordRegex.Matches(hit).Count > 0;
                default:
                    return false;
            }
        }

        /// <summary>
        /// A word is three or more lower-case letters, or a capital plus two or more, bounded by
        /// start, end or a hyphen: "12-abc" matches, "12abc" does not.
        /// </summary>
        private static readonly Regex wordRegex = new Regex(@"(^|[-])((\p{Ll}{3,})|(\p{Lu}\p{Ll}{2,}))($|[-])", RegexOptions.Compiled);
    }
}
