using System.Collections.Generic;
using System.Linq;
using RentaZo.CoreStructures;
using System.Text;

namespace RentaZo.TranslationEnvironment
{
    ///<summary>Implements casing helpers used by the modifier and the term completer,
    /// as well as some text manipulation functions.
    ///</summary>
    public static class CaseTransformer
    {
        /// <summary>
        /// Pairs of accented Greek letters and their unaccented counterparts.
        /// </summary>
        private static Dictionary<char, char> greekAccentedPairs;

        /// <summary>
        /// The table must be filled before any caller reaches ChangeToAllUpper, which looks every
        /// character up in it.
        /// </summary>
        static CaseTransformer()
        {
            fillGreekLetters();
        }

		/// <summary>
		/// Deduces the case type of a specified range in a text.
		/// Called multiple times for fuzzy TM entries so speed is important.
		/// </summary>
		public static CaseType GetCaseTypeForRange(string text, int start, int length, out bool multiWord)
		{
			multiWord = false;

			if (text == null)
			{
				throw new System.ArgumentNullException("text");
			}

			if (length == 0)
			{
				return CaseType.AllLower;
			}

			// Any digit, symbol or other non-letter that is neither space nor punctuation makes
			// the range Mixed at once, before the per-letter flags are built.
			if (text.Substring(start, length).Any(c => !CharType.IsAlphabetic(c) && !CharType.IsWhiteSpace(c) && !CharType.IsPunctuation(c)))
				return CaseType.Mixed;

			int i;

			// AllUpper: ALL THE WORDS IN THIS SEGMENT ARE IN ALL CAPITALS
			// AllFirstCapital: All The Words In This Segment Start With A Capital
			// AllLower: the words in this segment are in small letters
			// FirstCapital: The first word is capitalized but the rest are not.
			bool allUpper = true;       // all words are in all-caps
			bool allFirstCapital = true;       // the first letter of each word is a capital
			bool firstCapital = true;       // the letters inside the words are lowercase
			bool allLowercase = true;       // the words after the first one start with a lowercase letter
			// firstLower actually records whether the first character is upper case; it is only
			// cleared when text[start] is not a capital, despite its name.
			bool firstLower = true;       // the first letter is a capital

			// The first character is judged alone here; the loop starts at start + 1, so the later
			// i > start test is always true.
			if (!char.IsUpper(text[start]))     // the first char is not an upper-case letter
			{
				firstLower = false;             // so the first letter is not a capital
				allFirstCapital = false;            // also not all first capitals
				allUpper = false;               // not all caps
			}

			// determine case for each letter in text
			for (i = start + 1; i < start + length; ++i)
			{
				// Non-letters never affect the case flags; a separator only marks the range as
				// multi-word, so "ABC-" stays AllUpper.
				if (!CharType.IsAlphabetic(text[i]))
				{
					if (CharType.IsWhitespaceOrPrePunctuation(text[i]))
					{
						// we're at the end of a word
						multiWord = true;           // found white space, so this is multi-word
					}
					continue;        // to the next letter
				}
				if (!char.IsUpper(text[i]))                 // if this letter is not in capitals
					allUpper = false;                   // not all-caps

				// if the current letter is not the first letter of a word
				if (i > start)
				{
					// shortcut: if the previous letter is white space etc., it's the first letter
					if (CharType.IsWhitespaceOrPrePunctuation(text[i - 1]))
					{
						// we're at the start of an internal word.
						if (!char.IsUpper(text[i]))         // if the letter is not upper case
							allFirstCapital = false;        // not all-first-caps
						// A word start that is not lowercase (a capital) clears allLowercase, so
						// "the Cat" is not AllLower even though it starts lowercase.
						if (!char.IsLower(text[i]))         // if the letter is not lowercase
							allLowercase = false;             // not all-lower
					}
					else
					{
						// Any non-initial letter that is not lowercase clears firstCapital, so
						// "The CAT" fails both FirstCapital and AllFirstCapital.
						if (!char.IsLower(text[i]))         // if the letter is not lowercase
							firstCapital = false;           // not first-caps
					}
				}
			}



			// Order matters: AllUpper wins first, so a single capital letter such as "A" reports
			// AllUpper, not FirstCapital.
			if (allUpper)               // if we found all-caps, nothing more interesting
				return CaseType.AllUpper;
			else if (!firstLower && !allFirstCapital && allLowercase && firstCapital)
				return CaseType.AllLower;
			else if (allFirstCapital && !multiWord && firstCapital)
				return CaseType.FirstCapital;
			else if (firstCapital && allFirstCapital)
				return CaseType.AllFirstCapital;
			else if (!multiWord && !firstCapital && !allUpper) // single word without first caps and not all caps
				return CaseType.Mixed;
			else if (firstLower && allLowercase && firstCapital) // cases from EN-US/DE hyphenation
				return CaseType.FirstCapital;
			else if (!allUpper)         // no match so far
				return CaseType.Mixed;

			// allUpper is the only remaining case
			return CaseType.Mixed;
		}

		///<summary>Changes the case of a range in a text.</summary>
		///<param name="toType">The type of case you want to transform to</param>
		///<param name="text">The original text</param>
		///<param name="segStartToCapital">True if the original text is the start of the segment</param>
		///<param name="start">The starting position of the transformable part. (default: 0)</param>
		///<param name="length">The length of the transformable part. (default: length of the whole text)</param>
		///<returns>The transformed text.</returns>
		public static string TransformCasing(CaseType toType, string text, bool segStartToCapital, int start = 0, int length = -1)
		{
			if (string.IsNullOrEmpty(text))
			{
				return text;
			}

			// Only the pair (0, -1) means "whole text"; a non-zero start with length -1 falls
			// through to the negative length check and throws.
			if ((start == 0) && (length == -1))
			{
				length = text.Length;
			}

			if ((start < 0) || (start > text.Length))
			{
				throw new System.ArgumentException("The start has to be within the length of the text.");
			}

			if (length < 0)
			{
				throw new System.ArgumentException("The length can't be negative.");
			}

			// Example: text "abc", start 2, length 2 gives 4 > 3 and throws; start + length ==
			// Length is allowed.
			if ((start < 0) || ((start + length) > text.Length))
			{
				throw new System.ArgumentException("The length has to be within the length of the text.");
			}

			if (length == 0)
			{
				return text;
			}

			var sb = new System.Text.StringBuilder();

			// Appending the text before start
			if (start != 0)
			{
				sb.Append(text.Substring(0, start));
			}

			// Every branch except AllFirstCapital and AllUpper reads text[start] and
			// Substring(start + 1, length - 1), so a zero length is returned unchanged above.
			switch (toType)
			{
				case CaseType.AllFirstCapital:
					for (int i = start; i < start + length; i++)
					{
						// A character starts a word when it is at index 0 or follows whitespace or
						// pre-punctuation; the check reads text[i - 1] even before the range
						// start.
						if ((i == 0) || CharType.IsWhitespaceOrPrePunctuation(text[i - 1]))
						{
							sb.Append(char.ToUpper(text[i]));
						}
						else
						{
							sb.Append(char.ToLower(text[i]));
						}
					}
					break;
				case CaseType.FirstCapital:
					sb.Append(char.ToUpper(text[start]));
					sb.Append(text.Substring(start + 1, length - 1).ToLower());
					break;
				case CaseType.AllLower:
					// With segStartToCapital the first letter is capitalized even when AllLower is
					// requested, because the range opens the segment.
					if (segStartToCapital)
					{
						sb.Append(char.ToUpper(text[start]));
					}
					else
					{
						sb.Append(char.ToLower(text[start]));
					}
					sb.Append(text.Substring(start + 1, length - 1).ToLower());
					break;
				case CaseType.AllUpper:
					// ChangeToAllUpper is used instead of ToUpper so accented Greek letters lose
					// their accents when upper-cased.
					sb.Append(ChangeToAllUpper(text.Substring(start, length)));
					break;
				case CaseType.Mixed:
					if (segStartToCapital)
					{
						sb.Append(char.ToUpper(text[start]));
					}
					else
					{
						sb.Append(text[start]);
					}
					sb.Append(text.Substring(start + 1, length - 1));
					break;
				default:
					if (segStartToCapital)
					{
						sb.Append(char.ToUpper(text[start]));
					}
					else
					{
						sb.Append(text[start]);
					}
					sb.Append(text.Substring(start + 1, length - 1));
					break;
			}

			// Appending the text after the transformed part
			if (length != text.Length)
			{
				sb.Append(text.Substring(start + length, text.Length - start - length));
			}

			return sb.ToString();
		}

		///<summary>Determine whether the specified text range is marked to be bold, italic, underline, subscript or superscript.</summary>
		///<param name="source">The segment containing the text range</param>
		///<param name="start">The first character to be tested</param>
		///<param name="length">The length of the range to be tested</param>
		///<param name="b">An output parameter: whether the first phrase is bold</param>
		///<param name="i">An output parameter: whether the first phrase is italic</param>
		///<param name="u">An output parameter: whether the first phrase has underline</param>
		///<param name="sub">An output parameter: whether the first phrase has subscript formatting</param>
		///<param name="sup">An output parameter: whether the first phrase has superscript formatting</param>
		///<returns>A boolean showing if the first phrase is formatted</returns>
		public static bool IsWholeRangeFormatted(Segment source, int start, int length,
			out bool b, out bool i, out bool u, out bool sub, out bool sup)
		{
			FormattedString src = source.FinalText;
			int pos;
			int markers = 0;
			// All flags are false on return for an empty range or one made only of markers.
			b = i = u = sub = sup = false;

			if (length == 0)
				return false;

			// first assume everything is bold, italic, underline, subscript or superscript
			b = i = u = sub = sup = true;

			for (pos = start; pos < start + length; ++pos)		// for the first phrase
			{
				// Markers carry no formatting and are skipped, but they are counted so a range of
				// only markers can be told apart.
				if (src[pos].IsMarker)
				{
					++markers;
					continue;
				}

				if (!src[pos].IsFmtBold)		// if a character is not bold
					b = false;
				if (!src[pos].IsFmtItalic)		// if a character is not italic
					i = false;
				if (!src[pos].IsFmtUnderline)	// if a character is not underlined
					u = false;
				if (!src[pos].IsFmtSub)			// if a character is not sub
					sub = false;
				if (!src[pos].IsFmtSuper)			// if a character is not super
					sup = false;
			}

			if (markers == length)		// the range consisted completely of markers?
				return false;			// no bold, underline, subscript or superscript there

			// True when at least one of the five formats covers the whole range; the out flags say
			// which.
			return b || i || u || sub || sup;
		}

		/// <summary>
		/// Calculates whether the last word of a phrase is all capitals.
		/// </summary>
		/// <param name="phrase">The phrase we check.</param>
		/// <param name="multiWord">Contains if the string contains more words.</param>
		/// <returns>True if the last word is all capitals, false otherwise.</returns>
		public static bool IsLastWordAllCapitals(string phrase, out bool multiWord)
		{
			multiWord = false;
			int i;
			bool allUpper = true;

			// Scans backwards from the end; i stops on the separator before the last word, or
			// reaches -1 if there is none.
			for (i = phrase.Length - 1; i >= 0; i--)
			{
				char c = phrase[i];

				if (CharType.IsWhitespaceOrPrePunctuation(c))
				{
					break;
				}

				if (!char.IsUpper(c))
				{
					allUpper = false;
				}
			}

			if (i != -1)
			{
				multiWord = true;
			}

			// A last word of exactly one character is never treated as all capitals; e.g. "Go A"
			// yields false.
			if (phrase.Length - 1 - i == 1)
			{
				allUpper = false;
			}

			return allUpper;
		}

		/// <summary>
		/// Determining the case type of the last word of a phrase.
		/// </summary>
		/// <param name="phrase">The phrase we check.</param>
		/// <param name="multiWord">Contains if the string contains more words.</param>
		/// <param name="lengthOfLastWord">Contains the length of the last words in this string if multiWord is true.</param>
		/// <param name="start">The start of the checking in the phrase.</param>
		/// <param name="length">The length of the checking in the phrase.</param>
		/// <returns>Case type of this string.</returns>
		public static CaseType GetCaseTypeForLastWord(string phrase, out bool multiWord, out int lengthOfLastWord, int start = 0, int length = -1)
		{
			multiWord = false;
			lengthOfLastWord = 0;

			if ((start == 0) && (length == -1))
			{
				length = phrase.Length;
			}

			if ((start < 0) || (start > phrase.Length))
			{
				throw new System.ArgumentException("The start has to be within the length of the phrase.");
			}

			if (length < 0)
			{
				throw new System.ArgumentException("The length can't be negative.");
			}

			if ((start < 0) || ((start + length) > phrase.Length))
			{
				throw new System.ArgumentException("The length has to be within the length of the phrase.");
			}

			// This empty check runs after the range checks; for an empty phrase the default
			// arguments give length 0 and pass them.
			if (string.IsNullOrEmpty(phrase))
			{
				return CaseType.Other;
			}

			int i;

			// Skipping the spaces before the last word to find it's first letter
			for (i = start + length - 1; i >= start; i--)
			{
				char c = phrase[i];

				if (CharType.IsWhitespaceOrPrePunctuation(c))
				{
					break;
				}
			}

			// wordStart is the character after the last separator in the range, or start itself
			// when the range has no separator.
			int wordStart = i + 1;
			if (wordStart != start)
			{
				multiWord = true;
			}

			// Calculating the length
			lengthOfLastWord = start + length - wordStart;

			CaseType caseType;
			bool multiWordInsideRange;
			// A range ending in a separator gives lengthOfLastWord 0, which GetCaseTypeForRange
			// reports as AllLower.
			caseType = GetCaseTypeForRange(phrase, wordStart, lengthOfLastWord, out multiWordInsideRange);

			return caseType;
		}

		/// <summary>
		/// Determining the case type of the current word of a phrase, by a given position.
		/// </summary>
		/// <param name="phrase">The phrase we check.</param>
		/// <param name="position">A position inside the word we check.</param>
		/// <param name="multiWord">Contains if the string contains more words.</param>
		/// <param name="wordStart">Returns the position of the beginning of the current word.</param>
		/// <param name="lengthOfCurrentWord">Contains the length of the current word in this string.</param>
		/// <returns>Case type of the current word.</returns>
		public static CaseType GetCaseTypeForCurrentWord(string phrase, int position, out bool multiWord, out int wordStart, out int lengthOfCurrentWord)
		{
			multiWord = true;

			// A caret at the end of the phrase stands on its last character.
			position = System.Math.Min(position, phrase.Length - 1);
			wordStart = GetWordStart(phrase, position);
			int wordEnd = GetWordEnd(phrase, position);

			// multiWord is cleared only when the word spans the whole phrase from index 0 to the
			// last character.
			if ((wordStart == 0) && (wordEnd == phrase.Length - 1))
			{
				multiWord = false;
			}

			lengthOfCurrentWord = wordEnd - wordStart + 1;
			CaseType caseType;
			bool multiWordInsideRange;
			caseType = GetCaseTypeForRange(phrase, wordStart, lengthOfCurrentWord, out multiWordInsideRange);

			return caseType;
		}

		/// <summary>
		/// Gives the word start of a given position.
		/// </summary>
		/// <param name="phrase">The phrase we check.</param>
		/// <param name="position">The position we check.</param>
		/// <returns>The start of the word where the position is.</returns>
		private static int GetWordStart(string phrase, int position)
		{
			int i;

			// Going back from the position to find the beginning of the word
			for (i = position; (i >= 0) && !CharType.IsWhitespaceOrPrePunctuation(phrase[i]); i--) ;

			// If position itself is a separator the loop does not move and the separator's own
			// index is returned.
			if (i != position)
			{
				return i + 1;
			}

			return i;
		}

		/// <summary>
		/// Gives the word end of a given position.
		/// </summary>
		/// <param name="phrase">The phrase we check.</param>
		/// <param name="position">The position we check.</param>
		/// <returns>The end of the word where the position is.</returns>
		private static int GetWordEnd(string phrase, int position)
		{
			int i;

			// Going to the end from the position to find the ending of the word
			for (i = position; (i < phrase.Length) && !CharType.IsWhitespaceOrPrePunctuation(phrase[i]); i++) ;

			// If position itself is a separator, its index is returned as the end, giving a
			// one-character word when the start matched too.
			if (i != position)
			{
				return i - 1;
			}

			return i;
		}

		/// <summary>
		/// This is a method to strip the punctuation and whitespace characters from a given string.
		/// If the string consist only of these characters, it returns an empty one.
		/// </summary>
		/// <param name="text">The input string.</param>
		/// <returns>The string without punctuation at its beginning and end.</returns>
		public static string StripPunctuation(string text)
		{
			if (text == null)
			{
				// A null text yields an empty string rather than null.
				return "";
			}

			if (text == "")
			{
				return text;
			}

			// Searching for the first non-punctuation character
			int i;

			for (i = 0; i < text.Length; i++)
			{
				if (!CharType.IsPunctuation(text[i]) && !CharType.IsWhiteSpace(text[i]))
				{
					break;
				}
			}

			// If the whole text is punctuation and whitespace, i ends at Length and n at -1, so n
			// < i and an empty string results.
			int n = text.Length - 1;

			// Searching for the last non-punctuation character
			for (; n >= 0; n--)
			{
				if (!CharType.IsPunctuation(text[n]) && !CharType.IsWhiteSpace(text[n]))
				{
					break;
				}
			}

			// Actually, in we have a punctuated string, n will be < i at this moment
			if (n >= i)
			{
				return text.Substring(i, n - i + 1);
			}

			return "";
		}

		/// <summary>
		/// This method is used instead of String.ToUpper, because there is a bad
		/// behavior of CLR (apparently bug, which cannot be fixed), where
		/// one particular Greek letter with accents (Iota) does not have a correct representation 
		/// in a specific situation. Specifically it is related to conversion to uppercase,
		/// when converted upper-cased letter should drop accent and turn with together into
		/// one uppercased letter.
		/// https://connect.microsoft.com/VisualStudio/feedback/details/776213/unkown-problem-when-converting-one-greek-letter-to-upper-case-string-toupper-gives-a-strange-sign
		///
		/// NOTE: this workaround does NOT treat '΅', but should work fine for most cases.
		/// </summary>
		/// <param name="s">String containing letters to convert.</param>
		/// <returns>The upper-cased string, with accented Greek letters replaced by unaccented capitals.</returns>
		public static string ChangeToAllUpper(string s)
	    {
		    var sb = new StringBuilder();
		    foreach (var c in s)
		    {
			    // Accented letters are replaced by their unaccented pair before upper-casing, e.g.
			    // an accented small alpha becomes a plain capital Alpha.
			    if (greekAccentedPairs.TryGetValue(c, out var nonaccented))
			    {
				    // This character is an accented Greek letter.
					sb.Append(char.ToUpper(nonaccented));
			    }
			    else
			    {
					// This character is not an accented Greek letter.
				    sb.Append(char.ToUpper(c));
			    }
		    }

		    return sb.ToString();
	    }

		/// <summary>
		/// Fills the Greek Letters pairs dictionary. Pairs accented Greek letters to unaccented ones.
		/// </summary>
		private static void fillGreekLetters()
	    {
		    // Both capital and small accented forms are listed so the result does not depend on
		    // the input case.
		    greekAccentedPairs = new Dictionary<char, char>();
		    greekAccentedPairs.Add('Ά', 'Α');
		    greekAccentedPairs.Add('Έ', 'Ε');
		    greekAccentedPairs.Add('Ή', 'Η');
		    greekAccentedPairs.Add('Ί', 'Ι');
		    greekAccentedPairs.Add('Ό', 'Ο');
		    greekAccentedPairs.Add('Ύ', 'Υ');
		    greekAccentedPairs.Add('Ώ', 'Ω');
		    greekAccentedPairs.Add('ά', 'α');
		    greekAccentedPairs.Add('έ', 'ε');
		    greekAccentedPairs.Add('ή', 'η');
		    greekAccentedPairs.Add('ί', 'ι');
		    greekAccentedPairs.Add('ό', 'ο');
		    greekAccentedPairs.Add('ύ', 'υ');
		    greekAccentedPairs.Add('ώ', 'ω');
		    greekAccentedPairs.Add('ΰ', 'ϋ');
		    greekAccentedPairs.Add('ΐ', 'ϊ');
		}
	}
}
