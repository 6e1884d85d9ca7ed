/*
 * Describes one punctuation character by its kind and the spacing rules required before and after
 * it, stored in public fields for serialization.
 */
using System;

namespace RentaZo.QA {

	[Serializable]
	public class PunctuationMark {
		public enum MarkTypes {		
			LeftQuote,
			LeftBracket,
			RightQuote,
			RightBracket,
			NeutralQuote,
			Separator,
			Period,
			Dash,
			Hyphen,
			Ellipsis
		};

		public enum SpaceUsage {			
			RequiredNormal,			
			RequiredNonBreaking,
			NoSpaceAllowed,
			NoRestriction
		};

		public char Mark;
		public MarkTypes MarkType;
		public SpaceUsage SpaceBefore;
		public SpaceUsage SpaceAfter;

		public PunctuationMark(char mark, MarkTypes markType, SpaceUsage spaceBefore, SpaceUsage spaceAfter) {
			Mark = mark;
			MarkType = markType;
			SpaceBefore = spaceBefore;
			SpaceAfter = spaceAfter;
		}

		/// <summary>
		/// Leaves Mark as '\0', MarkType as LeftQuote and both spacing fields as RequiredNormal
		/// until they are assigned.
		/// </summary>
		public PunctuationMark() { }
	}
}
