using System.Collections.Generic;
using System.Linq;
using RentaZo.Common;
using RentaZo.Controls;
using RentaZo.TranslationMemory.Common;
using GridSegment = RentaZo.Common.Segment;
using EntrySegment = RentaZo.CoreStructures.Segment;

namespace RentaZo.TMDirectEdit
{
    /// <summary>
    /// A memory entry's segments (083's TMEntry holds 071's segments) for the TM direct edit screen's grid and history
    /// (TMDirectEditControl and 147's TMDirectEditGrid, built on 105's older segment), and back, in no part: written from
    /// the screen's calls. The conversion itself (text, formatting and tags both ways) is 147's GridSegmentConverter,
    /// which 120's resolve screen shares; here the entry's side of it.
    /// </summary>
    public static class TMEntrySegments
    {
        /// <summary>The entry segment's final text with its formatting and tags as the grid's segment.</summary>
        public static GridSegment ToGridSegment(EntrySegment segment)
        {
            return GridSegmentConverter.ToGridSegment(segment);
        }

        /// <summary>The grid segment's text with its formatting and tags as an entry segment.</summary>
        public static EntrySegment ToEntrySegment(GridSegment segment)
        {
            return GridSegmentConverter.ToCoreSegment(segment);
        }

        /// <summary>As ToEntrySegment(segment); an inline tag that the original segment holds keeps the entry's own tag.</summary>
        public static EntrySegment ToEntrySegment(GridSegment segment, EntrySegment original)
        {
            return GridSegmentConverter.ToCoreSegment(segment, original);
        }

        /// <summary>The entry takes the edited source segment of the grid.</summary>
        public static void ChangeSource(this TMEntry entry, GridSegment segment)
        {
            entry.SourceSegment = ToEntrySegment(segment, entry.SourceSegment);
        }

        /// <summary>The entry takes the edited target segment of the grid.</summary>
        public static void ChangeData(this TMEntry entry, GridSegment segment)
        {
            entry.TargetSegment = ToEntrySegment(segment, entry.TargetSegment);
        }
    }
}
