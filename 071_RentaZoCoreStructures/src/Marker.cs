/*
 * Names the Unicode bidirectional embedding, override, pop and zero-width mark characters, plus
 * two tag marker characters. It also tests whether a character is one of the seven bidirectional
 * ones.
 */
using Bridarix.Utils;

namespace RentaZo.CoreStructures
{
	public static class Marker
	{
		public const char STAG = '￼';

		public const char ITAG = '�';

		public const char LeftToRightEmbedding = '\u202a';

		public const char RightToLeftEmbedding = '\u202b';

		public const char LeftToRightOverride = '\u202d';

		public const char RightToLeftOverride = '\u202e';

		public const char PopDirectionalFormatting = '\u202c';

		public const char LeftToRightMarkZeroWidth = '\u200e';

		public const char RightToLeftMarkZeroWidth = '\u200f';

		public static bool IsBidirectionalMarker(char c)
		{
			// Matches exactly the seven characters in BidirectionalDirectives; the tag markers
			// return false.
			if (c != '\u202a' && c != '\u202b' && c != '\u202d' && c != '\u202e' && c != '\u202c' && c != '\u200e')
			{
				return c == '\u200f';
			}
			return true;
		}

		public static readonly char[] BidirectionalDirectives = new char[7] { '\u202A', '\u202B', '\u202D', '\u202E', '\u202C', '\u200E', '\u200F' };
	}
}
