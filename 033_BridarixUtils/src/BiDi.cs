using System.Text;

namespace Bridarix.Utils
{
    /// <summary>
    /// Helpers for right-to-left text.
    /// </summary>
    public static class BiDi
    {
        private const char LRM = '\u200E';
        private const char RLM = '\u200F';

        /// <summary>
        /// Hebrew, Arabic, Syriac, Thaana, NKo and their presentation forms.
        /// </summary>
        public static bool StrongR(char c)
        {
            return (c >= '\u0590' && c <= '\u08FF') || (c >= '\uFB1D' && c <= '\uFDFF') || (c >= '\uFE70' && c <= '\uFEFF');
        }

        /// <summary>
        /// A character with a direction of its own: right-to-left, or a letter of another script.
        /// </summary>
        public static bool Strong(char c)
        {
            return StrongR(c) || char.IsLetter(c);
        }

        /// <summary>
        /// Makes the direction that charInRtlRange gives each character hold where the characters
        /// do not carry it themselves: after a neutral character (space, punctuation, digit) whose
        /// range direction differs from the paragraph's (globalRtl) a mark of the range's direction
        /// (RLM or LRM) is added. Strong characters and ranges of the paragraph's direction are
        /// left as they are.
        /// </summary>
        public static string AdjustRTL(string text, bool globalRtl, bool[] charInRtlRange)
        {
            var sb = new StringBuilder(text.Length);
            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                sb.Append(c);
                bool rtl = i < charInRtlRange.Length && charInRtlRange[i];
                if (rtl != globalRtl && !Strong(c) && c != LRM && c != RLM)
                {
                    sb.Append(rtl ? RLM : LRM);
                }
            }
            return sb.ToString();
        }
    }
}
