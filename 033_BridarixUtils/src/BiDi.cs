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
        /// The bidirectional embedding level of each character of the text for the paragraph level
        /// (0: left-to-right, 1: right-to-left), by the implicit rules of the Unicode bidirectional
        /// algorithm (no explicit embedding marks): digits after left-to-right text count as left-to-right,
        /// neutrals between characters of one direction take it, other neutrals take the paragraph's.
        /// </summary>
        public static byte[] BiDiLevels(byte paragraphLevel, string text)
        {
            const int L = 0, R = 1, EN = 2, N = 3;
            int n = text?.Length ?? 0;
            var types = new int[n];
            int baseDir = paragraphLevel & 1, lastStrong = baseDir;
            for (int i = 0; i < n; i++)
            {
                char c = text[i];
                int t = StrongR(c) ? R : char.IsLetter(c) ? L : char.IsDigit(c) ? EN : N;
                if (t == EN && lastStrong == L)
                    t = L;
                if (t == L || t == R)
                    lastStrong = t;
                types[i] = t;
            }
            for (int i = 0; i < n; )
            {
                if (types[i] != N) { i++; continue; }
                int end = i;
                while (end < n && types[end] == N)
                    end++;
                int before = i == 0 ? baseDir : (types[i - 1] == L ? L : R);
                int after = end == n ? baseDir : (types[end] == L ? L : R);
                for (int k = i; k < end; k++)
                    types[k] = before == after ? before : baseDir;
                i = end;
            }
            var levels = new byte[n];
            for (int i = 0; i < n; i++)
            {
                int t = types[i];
                if (baseDir == 0)
                    levels[i] = (byte)(paragraphLevel + (t == R ? 1 : t == EN ? 2 : 0));
                else
                    levels[i] = (byte)(paragraphLevel + (t == R ? 0 : 1));
            }
            return levels;
        }

        /// <summary>
        /// A strong left-to-right character: a letter that is not right-to-left.
        /// </summary>
        public static bool StrongL(char c)
        {
            return char.IsLetter(c) && !StrongR(c);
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
