using System;
using RentaZo.CoreStructures;

namespace RentaZo.TranslationEnvironment.SpellCheck
{
	/// <summary>
	/// Splits leading and trailing punctuation off a word before spell checking.
	/// </summary>
	public static class WordTrimmer
    {
        /// <summary>
        /// <see cref="TrimWord(string, out string, out string, out string, out bool)"/>
        /// </summary>
        /// <param name="word">Word to trim.</param>
        /// <param name="trimmedWord">Trimmed result.</param>
        /// <param name="tryWithPeriod">Try with period or not.</param>
        public static void GetTrimmedWord(string word, out string trimmedWord, out bool tryWithPeriod)
        {
            string prefix, suffix;
            TrimWord(word, out trimmedWord, out prefix, out suffix, out tryWithPeriod);
        }

        /// <summary>
        /// This method trims regular prefix and postfix punctuations (including space),
        /// and returns those removed chars in a pre/post string + a boolean
        /// telling whether the last removed postfix char was a '.'
        /// </summary>
        /// <param name="word">Word to trim.</param>
        /// <param name="trimmed">Trimmed result.</param>
        /// <param name="pre">Removed prefixes.</param>
        /// <param name="post">Removed postfixes.</param>
        /// <param name="lastWasPeriod">Was the last char a period.</param>
        public static void TrimWord(string word, out string trimmed, out string pre, out string post, out bool lastWasPeriod)
        {
            // An empty word gives empty outputs and lastWasPeriod false. A null word throws at the
            // Length check.
            string trimmed_word = word;
            pre = "";
            post = "";
            while (trimmed_word.Length > 0)
            {
                if (!CharType.IsPrePunctuation(trimmed_word[0]))
                    break;
                pre += trimmed_word[0];
                trimmed_word = trimmed_word.Substring(1);
            }
            // Ends up reporting the innermost removed suffix character, because the loop strips
            // from the right. For "word.)" it strips ')' and then '.', so the result is true.
            lastWasPeriod = false;
            while (trimmed_word.Length > 0)
            {
                if (!CharType.IsPostPunctuation(trimmed_word[trimmed_word.Length - 1]))
                    break;
                post += trimmed_word[trimmed_word.Length - 1];
                lastWasPeriod = (trimmed_word[trimmed_word.Length - 1] == '.');
                trimmed_word = trimmed_word.Substring(0, trimmed_word.Length - 1);
            }
            // Suffix characters were collected from right to left, so reversing restores their
            // original order. For example, ".)" is collected as ")." and reversed back to ".)".
            char[] charArray = post.ToCharArray();
            Array.Reverse(charArray);
            post = new string(charArray);
            trimmed = trimmed_word;
        }
    }
}
