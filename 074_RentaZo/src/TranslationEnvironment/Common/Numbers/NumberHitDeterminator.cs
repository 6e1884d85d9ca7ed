/*
 * Decides whether a match, given as start and length within a range's text, stands on its own as a
 * number. Symbol matches and matches made only of superscript digits pass at once. Any other match
 * needs an accepted character on each side, and the start and end of the range both count as
 * accepted.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using RentaZo.CoreStructures;

namespace RentaZo.TranslationEnvironment.Common.Numbers
{
	internal class NumberHitDeterminator : INumberHitDeterminator
	{
		public bool IsNumberHit(NoTagRange ntr, ValueTuple<int, int> match, NumberHit.NumberType type)
		{
			if (type == NumberHit.NumberType.Symbols || AllCharactersInMatchAreSuperScriptNumbers(ntr, match))
			{
				return true;
			}

			return IsCharacterBeforeMatchOk(match, ntr) && IsCharacterAfterMatchOk(ntr, match);
		}

		/// <summary>
		/// Regex.Match finds the first superscript run, and the test holds only if that run is as
		/// long as the whole match; a span outside the text returns false.
		/// </summary>
		private static bool AllCharactersInMatchAreSuperScriptNumbers(NoTagRange ntr, ValueTuple<int,int> match)
		{
			if (match.Item1 < 0 || match.Item1 + match.Item2 > ntr.RangeText.StoredText.Length)
			{
				return false;
			}
			// retain the whole match text 
			var matchText = ntr.RangeText.StoredText.Substring(match.Item1, match.Item2);
			var result = Regex.Match(matchText, "[" + NumberLookupPatternConstants.SuperScriptNumbers + "]+");

			return result != null && result.Success && (result.Length == match.Item2);
		}

		/// <summary>
		/// Before the match, whitespace, a CCJK letter or listed pre-punctuation is accepted;
		/// failing that, a letter is accepted before a leading pre-number symbol, and a digit
		/// before a leading sign.
		/// </summary>
		private static bool IsCharacterBeforeMatchOk(ValueTuple<int, int> match, NoTagRange ntr)
		{
			bool isMatchAtTheBeginningOfSegment = match.Item1 == 0;
			if (isMatchAtTheBeginningOfSegment)
			{
				return true;
			}

			var characterBefore = ntr.RangeText[match.Item1 - 1].CharValue;
			if (CharType.IsWhiteSpace(characterBefore) ||
			    IsCcjkLetter(characterBefore) ||
			    NumberRecognizerPunctuationConstants.PrePunctuation.Contains(characterBefore))
			{
				return true;
			}

			var first = ntr.RangeText[match.Item1].CharValue;
			var firstCharOfMatchIsPreNumberSymbol = NumberRecognizerPunctuationConstants.PreNumberSymbols.Contains(first);
			var characterBeforeIsLetter = Regex.IsMatch(characterBefore.ToString(), "[" + NumberLookupPatternConstants.Letters + "]");
			if (firstCharOfMatchIsPreNumberSymbol && characterBeforeIsLetter)
			{
				// Allow currency/prefix match start at word boundary when preceding a letter, e.g. "word€5"
				return true;
			}

			if (NumberRecognizerPunctuationConstants.SignChars.Contains(first) && Char.IsNumber(characterBefore))
			{
				// Allow signed numbers nested into numeric tokens, e.g. "44-55"
				return true;
			}

			return false;
		}

		/// <summary>
		/// After the match, whitespace, a CCJK letter, listed post-punctuation or a superscript
		/// digit is accepted.
		/// </summary>
		private static bool IsCharacterAfterMatchOk(NoTagRange ntr, ValueTuple<int, int> match)
		{
			bool isMatchAtTheEndOfSegment = match.Item1 + match.Item2 >= ntr.RangeText.Length;
			if (isMatchAtTheEndOfSegment)
			{
				return true;
			}

			var characterAfter = ntr.RangeText[match.Item1 + match.Item2].CharValue;
			return CharType.IsWhiteSpace(characterAfter) ||
			       IsCcjkLetter(characterAfter) ||
			       NumberRecognizerPunctuationConstants.PostPunctuation.Contains(characterAfter) ||
			       NumberLookupPatternConstants.SuperScriptNumbers.Contains(characterAfter);
		}

		/// <summary>
		/// Tests the char against a character class built from NonSpacingLanguageCharacters,
		/// creating the pattern string anew on each call.
		/// </summary>
		private static bool IsCcjkLetter(char c)
		{
			return Regex.IsMatch(c.ToString(), "[" + NumberRecognizerPunctuationConstants.NonSpacingLanguageCharacters + "]");
		}
	}
}
