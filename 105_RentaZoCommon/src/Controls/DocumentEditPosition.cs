using System;
using Bridarix.Utils;
using RentaZo.CoreStructures;

namespace RentaZo.Controls
{
	/// <summary>
	/// A place in a bilingual document grid: row, side (1 source, 2 target) and a character range
	/// of the segment (with the same range in the expanded-tag text). Find and replace pass it
	/// between the documents and their controls.
	/// </summary>
	[Serializable]
	public class DocumentEditPosition : ICloneable
	{
		public const int SourceSide = 1;
		public const int TargetSide = 2;

		/// <summary>
		/// The side codes, for callers that name them.
		/// </summary>
		public static class PosSide
		{
			public const int Source = SourceSide;
			public const int Target = TargetSide;
		}

		public enum SegmentSides : byte
		{
			Source = SourceSide,
			Target = TargetSide
		}

		public int Row { get; set; }

		public int Side { get; set; }

		public CharIndex CharPos { get; set; }

		public int Length { get; set; }

		public int ExpandedCharPos { get; set; }

		public int ExpandedLength { get; set; }

		public CharRange Range
		{
			get { return CharRange.CreateFromStartLength(CharPos, Length); }
			set { CharPos = value.Start; Length = value.Length; }
		}

		public IntRange ExpandedRange
		{
			get { return IntRange.CreateFromStartLength(ExpandedCharPos, ExpandedLength); }
			set { ExpandedCharPos = value.Start; ExpandedLength = value.Length; }
		}

		// The older field names (225's alignment screen and document): row, side (1 source, 2 target), plain character position.
		public int row { get { return Row; } set { Row = value; } }
		public int where { get { return Side; } set { Side = value; } }
		public int charPos { get { return CharPos.Value; } set { CharPos = new CharIndex(value); } }

		public object Clone()
		{
			return MemberwiseClone();
		}
	}
}
