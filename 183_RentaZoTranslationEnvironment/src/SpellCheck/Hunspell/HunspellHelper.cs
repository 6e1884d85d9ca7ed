/*
 * Word helpers for spell checking: one tests whether a word is written in capitals, and the other
 * splits a token on colon, slash and no-break space.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RentaZo.CoreStructures;

namespace RentaZo.TranslationEnvironment.SpellCheck.Hunspell
{
    public static class HunspellHelper
    {
        /// <summary>
        /// Any lowercase letter makes the result false at once, and at least one uppercase letter
        /// is needed: "ABC-1" gives true, while "123" and "" give false.
        /// </summary>
        public static bool IsAllUpperCase(string word)
        {
            bool founduppercased = false;
            foreach (char chr in word)
            {
                if (char.IsLower(chr))
                    return false;
                if (char.IsUpper(chr))
                    founduppercased = true;
            }
            return founduppercased;
        }

        /// <summary>
        /// Splits the specified word with these delimiters. ":","/","&nbsp;" 
        /// </summary>
        /// <param name="word">The word.</param>
        /// <returns></returns>
        public static System.Collections.Generic.IReadOnlyList<string> GetWordsToCheck(string word)
        {
            // Empty pieces are dropped, so "a//b:" yields ["a", "b"].
            return word.Split(new char[] { ':', '/', '\u00A0' }).Where(w => w.Length > 0).ToList();
        }
    }
}
