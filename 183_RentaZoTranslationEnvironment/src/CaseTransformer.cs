using System;
using System.Linq;
using System.Text;
using RentaZo.CoreStructures;

namespace RentaZo.TranslationEnvironment
{
    public static class CaseTransformer
    {
        // Evaluates the case type.
        // 
        // This method parses through the text and based on the capitalization decides about the case type of the text.
        // 
        // The regular words always have letters only in one casing and the foreign words are usually capitalized.
        // Thus the method evaluates the case as following
        // 
        // (All upper)      Only if all the letters are upper.
        // (Title case)     The first letter is upper and all rest are lower.
        // (All lowercase)  All the words start with a lower letters and the words starting with upper are not title case.
        // (Mixed)          The situation when the rules above don't apply.
        public static CaseType GetCaseTypeForRange(string text, int start, int length, out bool multiWord)
        {
            // Defaults for the early exits, so callers always receive a defined value even when an
            // exception is thrown.
            multiWord = false;

            if (text == null)
            {
                throw new ArgumentNullException("The text parameter cannot be null!");
            }

            if (length == 0)
            {
                return CaseType.AllLower;
            }

			// a character that is neither alphabetic, whitespace nor punctuation makes the text mixed
			if (text.Skip(start).Take(length).Any(c => { return !CharType.IsAlphabetic(c) && !CharType.IsWhiteSpace(c) && !CharType.IsPunctuation(c); }))
			{
				return CaseType.Mixed;
			}


            // Flags, all cleared by counter-examples: allUpper means every letter is upper; tc
            // means every letter that does not start a word is lower; al means every word-initial
            // letter after the first is upper; lc means every word-initial letter after the first
            // is lower.
            int i;
            bool allUpper = true;
            bool tc = true;
            bool al = true;
            bool lc = true;
            bool tcOrALorMixed = true;

            // The first character of the range decides whether a leading capital is possible. A
            // non-letter here counts as "not upper". When length is non-zero, start must be inside
            // text or indexing throws.
            if (!char.IsUpper(text[start]))
            {
                tcOrALorMixed = false;
                al = false;
                allUpper = false;
            }

            // The loop starts after the first character, which is handled above, so the text[i -
            // 1] lookup below always stays inside text.
            for (i = start + 1; i < start + length; i++)
            {
                if (!CharType.IsAlphabetic(text[i]))
                {
                    // Whitespace or pre-punctuation inside the range marks the next letter as a
                    // word start and makes the range multi-word.
                    if (CharType.IsWhitespaceOrPrePunctuation(text[i]))
                    {
                        multiWord = true;
                    }
                    continue;
                }

                if (!char.IsUpper(text[i]))
                {
                    allUpper = false;
                }

                if (i <= start) continue;

                // A letter counts as the start of a word when the character before it is
                // whitespace or pre-punctuation.
                if (CharType.IsWhitespaceOrPrePunctuation(text[i - 1]))
                {
                    if (!char.IsUpper(text[i]))
                    {
                        al = false;
                    }

                    if (!char.IsLower(text[i]))
                    {
                        lc = false;
                    }
                }
                else
                {
                    if (!char.IsLower(text[i]))
                    {
                        tc = false;
                    }
                }
            }

            // Checks run in priority order. For example, "USA" gives AllUpper, "hello" gives
            // AllLower, "Hello" gives FirstCapital, "Hello World" gives AllFirstCapital, and
            // "Hello world" reaches the FirstCapital branch further down.
            if (allUpper)
            {
                return CaseType.AllUpper;
            }
			if (!tcOrALorMixed && !al && lc)
            {
                    if (tc)
                    {
                        return CaseType.AllLower;
                    }
            }

            // A single word with a leading capital and lower-case rest is FirstCapital.
            if (tcOrALorMixed && !multiWord)
            {
                if (tc)
                {
                    return CaseType.FirstCapital;
                }
            }

            if (tc)
            {
                if (al)
                {
                    return CaseType.AllFirstCapital;
                }
            }

            if (!multiWord && !tc && !allUpper)
            {
                return CaseType.Mixed;
            }

            // Several words where only the first is capitalized, such as "Hello world", are
            // FirstCapital.
            if (tcOrALorMixed)
            {
                if (lc)
                {
                    if (tc)
                    {
                        return CaseType.FirstCapital;
                    }
                }
            }

            if (!allUpper && !tc)
            {
                return CaseType.Mixed;
            }

            return CaseType.Mixed;
        }

        // Transforms the text case to the case specified by toType.
        // 
        // The algorithm goes through the text char by char and based on the state 
        // of previous char decides the case of the current. If the state changes a new 
        // decision and thus new state is made.
        // 
        // Note that the toType is of the same type as the return value of the GetCaseTypeForRange(string, int, int, out bool)
        // method which means that the incoming value is the output of this method.
        public static string TransformCasing(CaseType toType, string text, bool segStartToCapital, int start = 0, int length = -1)
        {
            if (string.IsNullOrEmpty(text))
            {
                return text;
            }

            // The default arguments (0, -1) mean the whole text. A length of -1 with any other
            // start is rejected as negative.
            if (start == 0 && length == -1)
            {
                length = text.Length;
            }

            if (start < 0 || start > text.Length)
            {
                throw new ArgumentException("The start has to be within the length of the text.");
            }

            if (length < 0)
            {
                throw new ArgumentException("The length can't be negative.");
            }

            if (start < 0 || start + length > text.Length)
            {
                throw new ArgumentException("The length has to be within the length of the text.");
            }

            if (length == 0)
            {
                return text;
            }

            StringBuilder result = new StringBuilder();

            // Text before the range is copied unchanged. Text after the range is appended at the
            // end.
            if (start != 0)
            {
                result.Append(text.Substring(0, start));
            }

            int i;

            switch (toType)
            {
                case CaseType.AllFirstCapital:
                    for (i = start; i < start + length; i++)
                    {
                        // The i == 0 test keeps text[i - 1] from going out of bounds. Text before
                        // start still decides word starts. For example, "hello world" becomes
                        // "Hello World".
                        if (i == 0 || CharType.IsWhitespaceOrPrePunctuation(text[i - 1]))
                        {
                            result.Append(char.ToUpper(text[i]));
                        }
                        else
                        {
                            result.Append(char.ToLower(text[i]));
                        }
                    }
                    break;

                case CaseType.FirstCapital:
                    // Only the first character of the range is raised. For example, "hELLO World"
                    // becomes "Hello world".
                    result.Append(char.ToUpper(text[start]));
                    result.Append(text.Substring(start + 1, length - 1).ToLower());
                    break;

                case CaseType.AllLower:
                    // With segStartToCapital set, the first character is capitalized even for
                    // AllLower, for a range that begins a segment.
                    if (segStartToCapital)
                    {
                        result.Append(char.ToUpper(text[start]));
                    }
                    else
                    {
                        result.Append(char.ToLower(text[start]));
                    }
                    result.Append(text.Substring(start + 1, length - 1).ToLower());
                    break;

                case CaseType.AllUpper:
                    result.Append(text.Substring(start, length).ToUpper());
                    break;

                // Mixed and Other keep the letters as they are, apart from an optional capital at
                // the range start.
                case CaseType.Mixed:
                    if (segStartToCapital)
                    {
                        result.Append(char.ToUpper(text[start]));
                    }
                    else
                    {
                        result.Append(text[start]);
                    }
                    result.Append(text.Substring(start + 1, length - 1));
                    break;

                // keep the text as is
                case CaseType.Other:
                default:
                    if (segStartToCapital)
                    {
                        result.Append(char.ToUpper(text[start]));
                    }
                    else
                    {
                        result.Append(text[start]);
                    }
					result.Append(text.Substring(start + 1, length - 1));
                    break;
            }

            // The trailing part is appended only when the range is not the whole text. When start
            // + length equals text.Length it is an empty substring.
            if (length != text.Length)
            {
                result.Append(text.Substring(start + length, text.Length - start - length));
            }

            return result.ToString();
        }

		/// <summary>
		/// Tells if a text range's formatting (beginning from the range start) equals the range's formatting exactly (all characters same as first)
		/// switches mark the formatting types testable
		/// </summary>
		/// <param name="source">Text</param>
		/// <param name="start">Start position of the range</param>
		/// <param name="length">Length of the range</param>
		/// <param name="bold">Range has bold beginning</param>
		/// <param name="italic">Range has italic beginning</param>
		/// <param name="underline">Range has underline beginning</param>
		/// <param name="sub">Range has subscript beginning</param>
		/// <param name="sup">Range has superscript beginning</param>
		/// <returns>True if all non-marker characters of the range share at least one of the formattings.</returns>
		public static bool IsWholeRangeFormatted(Segment source, int start, int length, out bool bold, out bool italic, out bool underline, out bool sub, out bool sup)
		{
			// Characters are indexed from start to start + length - 1, so the range must lie
			// inside source.Text.
			FormattedString text = source.Text;

			int i;
			int marks = 0;
			bold = italic = underline = sub = sup = false;

			if (length == 0)
				return false;

			// Each flag starts true and is cleared by the first non-marker character that lacks
			// that formatting, so a flag stays true only if every non-marker character has it.
			bold = italic = underline = sub = sup = true;

			// go through the range, counting the markers
			for (i = start; i < start + length; i++)
			{
				// Markers carry no formatting of their own and are left out of the comparison.
				if (text[i].IsMarker)
					marks++;
				else
				{
					// compare with the rest of the range
					if (!text[i].IsFmtBold)
						bold = false;

					if (!text[i].IsFmtItalic)
						italic = false;

					if (!text[i].IsFmtUnderline)
						underline = false;

					if (!text[i].IsFmtSub)
						sub = false;

					if (!text[i].IsFmtSuper)
						sup = false;
				}
			}

			// A range made only of markers returns false, but the out flags are then still all
			// true.
			if (marks == length)
				return false;

			// if any bold, italic, underline, sub or super on the whole range, return true, otherwise false
			return !(!bold && !italic && !underline && !sub && !sup);
		}

        // Determines if the last word of the phrase is all capitals.
        // 
        // The last word is taken from the end of the phrase up to the first whitespace
        // or pre-punctuation character. A single letter is not reported as all capitals.
        public static bool IsLastWordAllCapitals(string phrase, out bool multiWord)
        {
            // An empty phrase skips the loop and returns true with multiWord false.
            multiWord = false;

            int i;

			bool isAllCaps = true;

			// Take letters from the end of the phrase until we either get to the start of the phrase
			// or hit the first whitespace or pre-punct character (start of the last word)
			for (i = phrase.Length - 1; i >= 0; i--)
			{
				char c = phrase[i];
				if (CharType.IsWhitespaceOrPrePunctuation(c))
				{
					break;
				}
				else if (!Char.IsUpper(c))
				{
					// Any character that is not upper, including punctuation other than
					// pre-punctuation, makes the word not all caps.
					isAllCaps = false;
				}
			}

            if (i != -1)
            {
                multiWord = true;
            }

			// in case of a single letter, don't report all caps
			if ((phrase.Length - 1 - i) == 1)
			{
				isAllCaps = false;
			}

			return isAllCaps;
        }

        // Takes the last word from the phrase
        // and passes it to the GetCaseTypeForRange(string, int, int, out bool)
        // method. Basically it just extracts the information by using the
        // procedures and methods that are already implemented above rather 
        // then re-implementing it.
        public static CaseType GetCaseTypeForLastWord(string phrase, out bool multiWord, out int lengthOfLastWord, int start = 0, int length = -1)
        {
            multiWord = false;
            lengthOfLastWord = 0;

            // The default arguments (0, -1) cover the whole phrase.
            if (start == 0 && length == -1)
            {
                length = phrase.Length;
            }

            if (start < 0 || start > phrase.Length)
            {
                throw new ArgumentException("The start has to be within the length of the phrase.");
            }

            if (length < 0)
            {
                throw new ArgumentException("The length can't be negative.");
            }

            if (start < 0 || start + length > phrase.Length)
            {
                throw new ArgumentException("The length has to be within the length of the phrase.");
            }

            if (string.IsNullOrEmpty(phrase))
            {
                return CaseType.Other;
            }

            int i;

            // find the whitespace to locate where the last word begins
            for (i = start + length - 1; i >= start; i--)
            {
                char ch = phrase[i];
                if (CharType.IsWhitespaceOrPrePunctuation(ch))
                {
                    break;
                }
            }

            // The loop leaves i on the separator, or at start - 1. Adding 1 gives the first
            // character of the last word. For example, "big Cat" gives i = 3, lastWordStart = 4
            // and lengthOfLastWord = 3.
            int lastWordStart = i += 1;
            if (lastWordStart != start)
            {
                multiWord = true;
            }

            lengthOfLastWord = start + length - lastWordStart;
            bool ignore;
            // The multi-word result of the range check is discarded, because this method sets
            // multiWord from the position of the separator.
            CaseType result = CaseTransformer.GetCaseTypeForRange(phrase, lastWordStart, lengthOfLastWord, out ignore);

            return result;
        }

        /// <summary>
        /// Returns the case type for the whole word in which the given position lies.
        /// </summary>
        /// <param name="phrase">The string to analyze. Normally this should be the contents of an edit box.</param>
        /// <param name="position">The character position in the string, may be the position of the caret if the string comes from an edit box.</param>
        /// <param name="multiWord">Whether the word contains whitespaces.</param>
        /// <param name="wordStart">The beginning of the word.</param>
        /// <param name="lengthOfCurrentWord">The length of the word.</param>
        /// <returns>The case type for the whole word.</returns>
        public static CaseType GetCaseTypeForCurrentWord(string phrase, int position, out bool multiWord, out int wordStart, out int lengthOfCurrentWord)
        {
            // multiWord stays true unless the word found covers the entire phrase.
            multiWord = true;

            int i;

            // find the beginning of the current word
            for (i = Math.Min(position, phrase.Length - 1); i >= 0 && !CharType.IsWhitespaceOrPrePunctuation(phrase[i]); i--)
            {
            }
            wordStart = i += 1;

            // find the end of the current word
            for (i = position; i < phrase.Length && !CharType.IsWhitespaceOrPrePunctuation(phrase[i]); i++)
            {
            }
            int endPos = i -= 1;

            if (wordStart == 0 && endPos == phrase.Length - 1)
            {
                multiWord = false;
            }

            lengthOfCurrentWord = endPos - wordStart + 1;

            bool ignore;
            CaseType result = CaseTransformer.GetCaseTypeForRange(phrase, wordStart, lengthOfCurrentWord, out ignore);

            return result;
        }

        /// <summary>
        /// Removes punctuation from the beginning and the end of text.
        /// </summary>
        /// <param name="text">The text to remove punctuation from.</param>
        /// <returns>The text trimmed from punctuation.</returns>
        public static string StripPunctuation(string text)
        {
            // Null becomes an empty string instead of an exception.
            if (text == null)
            {
                return "";
            }

            if (text == "")
            {
                return text;
            }

            int start;
            // Both scans skip punctuation and whitespace. For example, "  (hi)! " becomes "hi".
            for (start = 0; start < text.Length; start++)
            {
                if (!CharType.IsPunctuation(text[start]) && !CharType.IsWhiteSpace(text[start]))
                {
                    break;
                }
            }

            int end;
            for (end = text.Length - 1; end >= 0; end--)
            {
                if (!CharType.IsPunctuation(text[end]) && !CharType.IsWhiteSpace(text[end]))
                {
                    break;
                }
            }

            // When every character is punctuation or whitespace, the scans cross (end < start) and
            // the result is empty.
            if (end >= start)
            {
                return text.Substring(start, end - start + 1);
            }
            else
            {
                return "";
            }
        }
    }
}
