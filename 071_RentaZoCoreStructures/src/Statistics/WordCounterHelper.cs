/*
 * Decides whether a segment, and then each of its words, counts toward a word count under the
 * given WordCountOptions. FilterSegment rejects empty text and, depending on the number and symbol
 * options, text without letters or text that is a number. The FilterWord overloads apply
 * punctuation, symbol, alphanumeric and number filters in turn. The helpers classify strings with
 * CharType tests and regular expressions.
 */
using System;
using System.Text.RegularExpressions;

namespace RentaZo.CoreStructures.Statistics
{
    //might be usefull for projects tasks
    class WordCounterHelper
    {
        //returns true if it's countable segment
        //(depends on number and symbol filter settings
        public static bool FilterSegment(Segment segment, WordCountOptions options)
        {
            if(segment.FinalView.IsEmptyText)
                return false;
            bool filterNumbers = !options.CountStandaloneNumbersAsWord;
            bool filterSymbols = !options.CountStandaloneSymbolsAsWord;
            bool containsAlpha = containsAlphabetic(segment.FinalView.PlainText);

            // With both filters on, any text without a letter is dropped before the number check
            // runs.
            if (filterNumbers && filterSymbols && !containsAlpha)
                return false;

            bool isNumberText = isNumber(segment.FinalView.PlainText);
            if (filterNumbers && isNumberText)
                return false;

            // Here symbols are filtered and there are no letters, so text that is not a number is
            // dropped, while "42" passes when numbers are counted.
            if (filterSymbols && !containsAlpha && !isNumberText)
                return false;

            return true;
        }

        //returns true if it's countable word
        //(depends on number, punctuation and symbol filter settings
        public static bool FilterWord(Segment segment, AnalyzedSegment.Word word, WordCountOptions options)
        {
            if (word.Length == 0)
                return false;
            return FilterWord(segment.FinalView.PlainText.Substring(word.Start, word.Length), options);
        }
        /// <summary>
        /// The first filter that applies rejects the word, and each filter applies only when its
        /// Count option is off. The filters are, in order: a lone punctuation mark, a letter-free
        /// run of symbols, a letter-digit mix such as "A4", and a number.
        /// </summary>
        public static bool FilterWord(String word, WordCountOptions options)
        {

            // empty never counted
            if (word.Length == 0)
                return false;

            // punctuation filter
            if (!options.CountPunctuationAsWord && word.Length == 1 && CharType.IsPunctuation(word[0]))
                return false;

            // symbols filter
            if (!options.CountSymbolsAsSeparateWord && !containsAlphabetic(word) && isSymbolsSequence(word))
                return false;


            // alphanumerics filter
            if (!options.CountAlphanumericAsWord && isAlphanumeric(word))
                return false;

            // numbers filter
            if (!options.CountNumbersAsSeparateWord && isNumber(word))
                return false;

            return true;
        }

        // -- helpers -- 

        private static bool containsAlphabetic(String s)
        {
            for (int i = 0; i < s.Length; i++)
                if (CharType.IsAlphabetic(s[i]))
                    return true;
            return false;
        }
        //checks wheter given String is number
        private static bool isNumber(String s)
        {
            Regex numberRegexp = new Regex(@"^[+\-]?[0-9]+([.,/][0-9]+)?(([eE]|(\*10\^)|\^)[+\-]?[0-9]+)?(π|e|((/|[+\-])([0-9]+((\.|,)[0-9]+)?(([eE]|(\*10\^)|\^)[-+]?[0-9]+)?)))?[iIjJ]?\.?$");
            MatchCollection numberMatches = numberRegexp.Matches(s);
            // Reset to 0 at the first other character, so it ends non-zero only for a non-empty
            // string made entirely of special-number characters.
            int specialNumberCharCount = 0;
            for (int i = 0; i < s.Length; i++)
            {
                if (!CharType.IsSpecialNumber(s[i]))
                {
                    specialNumberCharCount = 0;
                    break;
                }
                specialNumberCharCount++;
            }

            // True when the regex matches, for example "-3.5e10" or "2/3", or when every character
            // is a special-number character.
            return numberMatches.Count + specialNumberCharCount > 0;
        }

        //checks whether given String contains only symbols
        private static bool isSymbolsSequence(String s)
        {
            for (int i = 0; i < s.Length; i++)
                if (!CharType.IsSymbol(s[i]))
                    return false;
            return true;
        }

        //checks whether given String is alphanumeric
        private static bool isAlphanumeric(String s)
        {
            Regex alphaNumRegexp = new Regex(@"(^|\b)((\p{L}+\d)|(\d+\p{L}))[\p{L}\d]*\b", RegexOptions.IgnoreCase);
            int numberIncludeds = 0;
            MatchCollection matches = alphaNumRegexp.Matches(s);

            foreach (var item in matches)
            {
                // Matches that are themselves numbers are subtracted; "1e5" fits the
                // digit-then-letter pattern but parses as a number, so it does not count.
                if (isNumber(item.ToString()))
                {
                    numberIncludeds++;
                }
            }

            return matches.Count - numberIncludeds > 0;
        }

    }

}
