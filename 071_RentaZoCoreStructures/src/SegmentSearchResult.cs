/*
 * Holds the outcome of a segment search as value types compared by their ranges.
 * SegmentSearchResult pairs a character range with an optional expanded integer range;
 * SegmentSearchPlainTextResult holds only an integer range. Each marks a miss with a static
 * NotFound built from invalid ranges and tests for it through its equality operators.
 */
using System;
using System.Diagnostics;

using Bridarix.Utils;
using Bridarix.Utils.Serialization;

namespace RentaZo.CoreStructures
{
    [DebuggerDisplay("{ddt,nq}")]
    public struct SegmentSearchResult
    {
        /// <summary>
        /// Both ranges are invalid here. A result with an invalid Range but a valid ExpandedRange
        /// therefore does not count as not found.
        /// </summary>
        public static readonly SegmentSearchResult NotFound = new SegmentSearchResult(CharRange.Invalid);

        /// <summary>
        /// Normal search result.
        /// </summary>
        public readonly CharRange Range;

        /// <summary>
        /// Extended (or expanded) highlight range for fuzzy segment matching.
        /// </summary>
        public readonly IntRange ExpandedRange;

        /// <summary>
        /// Indicates that the search found no match.
        /// </summary>
        public bool IsNotFound
        {
            get { return (this == NotFound); }
        }

        public bool HasExpandedRange
        {
            get { return (ExpandedRange != IntRange.Invalid); }
        }

        /// <summary>
        /// Constructors without an expanded range store IntRange.Invalid, so HasExpandedRange is
        /// false for them.
        /// </summary>
        public SegmentSearchResult(CharIndex start, int length) : this(CharRange.CreateFromStartLength(start, length)) { }
        public SegmentSearchResult(CharRange range) : this(range, IntRange.Invalid) { }
        public SegmentSearchResult(CharIndex start, int length, int expandedStart, int expandedLength)
            : this(CharRange.CreateFromStartLength(start, length), IntRange.CreateFromStartLength(expandedStart, expandedLength))
        { }
        public SegmentSearchResult(CharRange range, IntRange expandedRange) { Range = range; ExpandedRange = expandedRange; }

        /// <summary>
        /// Two results are equal only when both the range and the expanded range are equal.
        /// </summary>
        public bool Equals(SegmentSearchResult obj)
        {
            return (Range.Equals(obj.Range)) && (ExpandedRange.Equals(obj.ExpandedRange));
        }

        public override bool Equals(object obj)
        {
            if (!(obj is SegmentSearchResult))
                return false;

            return Equals((SegmentSearchResult)obj);
        }

        /// <summary>
        /// Computes (19 * 31 + Range hash) * 31 + ExpandedRange hash; the arithmetic wraps on
        /// overflow in the default unchecked context.
        /// </summary>
        public override int GetHashCode()
        {
            int res = 19;
            res = (res * 31) + Range.GetHashCode();
            res = (res * 31) + ExpandedRange.GetHashCode();
            return res;
        }

        /// <summary>
        /// The operators call Equals, so == and != compare both ranges, which IsNotFound relies on.
        /// </summary>
        public static bool operator !=(SegmentSearchResult p, SegmentSearchResult q)
        {
            return !p.Equals(q);
        }

        public static bool operator ==(SegmentSearchResult p, SegmentSearchResult q)
        {
            return p.Equals(q);
        }

        /// <summary>
        /// Debugger display text that writes each range as half-open [start-end) with its length.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        string ddt
        {
            get
            {
                return string.Format("[{0}-{1}), length: {2}; ", Range.Start, Range.End, Range.Length)
                    + string.Format("Expanded: [{0}-{1}), length: {2}", ExpandedRange.Start, ExpandedRange.End, ExpandedRange.Length);
            }
        }
    }

    public struct SegmentSearchPlainTextResult
    {
        /// <summary>
        /// A miss is marked by IntRange.Invalid, and IsNotFound compares Range against it.
        /// </summary>
        public static readonly SegmentSearchPlainTextResult NotFound = new SegmentSearchPlainTextResult(IntRange.Invalid);

        public readonly IntRange Range;

        public bool IsNotFound
        {
            get { return (this == NotFound); }
        }

        public SegmentSearchPlainTextResult(int start, int length) : this(IntRange.CreateFromStartLength(start, length)) { }
        public SegmentSearchPlainTextResult(IntRange range) { Range = range; }

        public bool Equals(SegmentSearchPlainTextResult obj)
        {
            return (Range.Equals(obj.Range));
        }

        public override bool Equals(object obj)
        {
            if (!(obj is SegmentSearchPlainTextResult))
                return false;

            return Equals((SegmentSearchPlainTextResult)obj);
        }

        /// <summary>
        /// Same scheme as above with a single range: 19 * 31 + Range hash.
        /// </summary>
        public override int GetHashCode()
        {
            int res = 19;
            res = (res * 31) + Range.GetHashCode();
            return res;
        }

        public static bool operator !=(SegmentSearchPlainTextResult p, SegmentSearchPlainTextResult q)
        {
            return !p.Equals(q);
        }

        public static bool operator ==(SegmentSearchPlainTextResult p, SegmentSearchPlainTextResult q)
        {
            return p.Equals(q);
        }
    }
}
