using System.Globalization;

namespace RentaZo.CoreStructures
{
	/// <summary>
	/// Character classes used in word counting and trimming.
	/// </summary>
	public static class CharType
	{
		public static bool IsWhiteSpace(char c)
		{
			return char.IsWhiteSpace(c);
		}

		/// <summary>
		/// The invisible marks that set the direction of bidirectional text (LRM, RLM, ALM, the
		/// embeddings, overrides and isolates).
		/// </summary>
		public static bool IsBidirectionalDirectiveChar(char c)
		{
			return c == '\u200E' || c == '\u200F' || c == '\u061C' || (c >= '\u202A' && c <= '\u202E') || (c >= '\u2066' && c <= '\u2069');
		}

		/// <summary>
		/// Space, line and paragraph separators (120's concordance window splits its filter text at them).
		/// </summary>
		public static bool IsSeparator(char c)
		{
			return char.IsSeparator(c);
		}

		public static bool IsAlphabetic(char c)
		{
			return char.IsLetter(c);
		}

		public static bool IsPunctuation(char c)
		{
			return char.IsPunctuation(c);
		}

		// The older lower-case names some callers use.
		public static bool isWhiteSpace(char c)
		{
			return IsWhiteSpace(c);
		}

		public static bool isPunctuation(char c)
		{
			return IsPunctuation(c);
		}

		/// <summary>
		/// Characters with the Unicode Ideographic property in the basic plane (CJK ideographs,
		/// their extension A and compatibility blocks, 〆, 〇 and the Hangzhou numerals); 123, 214 and
		/// 222 count them as word characters.
		/// </summary>
		public static bool IsIdeograph(char c)
		{
			return (c >= '\u4E00' && c <= '\u9FFF') || (c >= '\u3400' && c <= '\u4DBF') || (c >= '\uF900' && c <= '\uFAD9')
				|| c == '\u3006' || c == '\u3007' || (c >= '\u3021' && c <= '\u3029') || (c >= '\u3038' && c <= '\u303A');
		}

		public static bool IsSymbol(char c)
		{
			return char.IsSymbol(c);
		}

		/// <summary>
		/// Numbers written as one character of their own, such as ½, ² or Ⅻ.
		/// </summary>
		public static bool IsSpecialNumber(char c)
		{
			UnicodeCategory category = char.GetUnicodeCategory(c);
			return category == UnicodeCategory.OtherNumber || category == UnicodeCategory.LetterNumber;
		}

		/// <summary>
		/// Punctuation that stands before a word: opening brackets and quotes, the straight
		/// quotes and the inverted marks that open Spanish questions and exclamations.
		/// </summary>
		public static bool IsPrePunctuation(char c)
		{
			UnicodeCategory category = char.GetUnicodeCategory(c);
			return category == UnicodeCategory.OpenPunctuation || category == UnicodeCategory.InitialQuotePunctuation
				|| c == '"' || c == '\'' || c == '\u00BF' || c == '\u00A1';
		}

		/// <summary>
		/// Punctuation that stands after a word: closing brackets and quotes, and the other
		/// marks (period, comma, colon, ...) but not those that open a word.
		/// </summary>
		public static bool IsPostPunctuation(char c)
		{
			UnicodeCategory category = char.GetUnicodeCategory(c);
			return category == UnicodeCategory.ClosePunctuation || category == UnicodeCategory.FinalQuotePunctuation
				|| (category == UnicodeCategory.OtherPunctuation && c != '\u00BF' && c != '\u00A1');
		}

		public static bool IsWhitespaceOrPrePunctuation(char c)
		{
			return IsWhiteSpace(c) || IsPrePunctuation(c);
		}

		public static bool IsWhitespaceOrPostPunctuation(char c)
		{
			return IsWhiteSpace(c) || IsPostPunctuation(c);
		}

		/// <summary>
		/// Characters that join two words into one token: dashes and slashes.
		/// </summary>
		public static bool IsWordDelimiter(char c)
		{
			return char.GetUnicodeCategory(c) == UnicodeCategory.DashPunctuation || c == '/' || c == '\\';
		}
	}
}
