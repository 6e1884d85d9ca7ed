using System.Collections.Generic;

namespace RentaZo.Addins.Common.DataStructures
{
	/// <summary>
	/// Reserved marker and bidirectional control characters.
	/// </summary>
	internal static class Marker
	{
		#region Constants
		/// <summary>
		/// Reserved code points standing in for structural and inline tags in the stored text; the
		/// marker flag is what makes them count as tags.
		/// </summary>
		public const char STAG = '\uFFFC';
		public const char ITAG = '\uFFFD';
		public const char LeftToRightEmbedding = '\u202A';
		public const char RightToLeftEmbedding = '\u202B';
		public const char LeftToRightOverride = '\u202D';
		public const char RightToLeftOverride = '\u202E';
		public const char PopDirectionalFormatting = '\u202C';
		public const char LeftToRightMarkZeroWidth = '\u200E';
		public const char RightToLeftMarkZeroWidth = '\u200F';
		#endregion

		/// <summary>
		/// Static method to check if char is a bidirectional marker.
		/// </summary>
		/// <param name="c">char to be tested</param>
		/// <returns>True if the char is a bidirectional marker</returns>
		public static bool IsBidirectionalMarker(char c)
		{
			// Checks the same seven characters as BidirectionalDirectives; the two lists must be
			// kept in step.
			return c == LeftToRightEmbedding ||
				c == RightToLeftEmbedding ||
				c == LeftToRightOverride ||
				c == RightToLeftOverride ||
				c == PopDirectionalFormatting ||
				c == LeftToRightMarkZeroWidth ||
				c == RightToLeftMarkZeroWidth;
		}

		/// <summary>
		/// List of characters defining a bidirectional marker.
		/// </summary>
		public static readonly char[] BidirectionalDirectives = new char[] {
																	  LeftToRightEmbedding,
																	  RightToLeftEmbedding,
																	  LeftToRightOverride,
																	  RightToLeftOverride,
																	  PopDirectionalFormatting,
																	  LeftToRightMarkZeroWidth,
																	  RightToLeftMarkZeroWidth
																  };

	}
}
