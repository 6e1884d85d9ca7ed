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

		public static bool IsAlphabetic(char c)
		{
			return char.IsLetter(c);
		}

		public static bool IsPunctuation(char c)
		{
			return char.IsPunctuation(c);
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
