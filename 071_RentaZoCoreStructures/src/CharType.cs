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
	}
}
