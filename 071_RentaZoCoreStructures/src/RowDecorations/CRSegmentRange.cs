using System;
using System.Collections.Generic;
using System.Linq;
using Bridarix.Utils;
using Bridarix.Utils.Serialization;
using System.Xml.Serialization;

namespace RentaZo.CoreStructures.RowDecorations
{
    /// <summary>
    /// Struct for segment ranges. Resides in the CoreStructures component due to potential sharing between the TMPro and txt2tm components.
    /// </summary>
    public class SegmentRange : IEquatable<SegmentRange>, IComparable<SegmentRange>, ICompactSerializable
    {
        /// <summary>
        /// Range of the order
        /// </summary>
        public readonly CharRange Range;
        public readonly Guid OwnerGuid;
        public readonly int SegmentHashAtCreation;
        public readonly Segment LastSeenRangeContent;

        /// <summary>
        /// Initializes a new instance of SegmentRange based on a start point, a length, and the segment it is valid for.
        /// </summary>
        /// <param name="owner">Guid of owner</param>
        /// <param name="start">Starting point for range.</param>
        /// <param name="length">Length of the range in char hollows.</param>
        /// <param name="original">Segment the range is for.</param>
        public SegmentRange(Guid owner, CharIndex start, int length, Segment original) : this(owner, CharRange.CreateFromStartLength(start, length), original)
        {
        }

        /// <summary>
        /// Initializes a new instance of SegmentRange on a segment, using a char range.
        /// </summary>
        /// <param name="owner">Guid of owner</param>
        /// <param name="range">The range to create the text range for.</param>
        /// <param name="original">The segment the range is for.</param>
        public SegmentRange(Guid owner, CharRange range, Segment original)
        {
            // The hash and the copied subsegment record the state at creation, so later edits can
            // be detected.
            Range = range;
            OwnerGuid = owner;
            SegmentHashAtCreation = original.GetHashCode();
            // Keeps the change-tracked content of the range so RegenerateSegmentRanges can find it
            // again after the segment changes.
            LastSeenRangeContent = original.ChangeTrackedSubsegment(range);
        }

        private SegmentRange(Guid owner, CharRange range, Segment lastSeen, int hashAtCreation)
        {
            OwnerGuid = owner;
            Range = range;
            LastSeenRangeContent = lastSeen;
            SegmentHashAtCreation = hashAtCreation;
        }

        /// <summary>
        /// Keeps hash and content from creation rather than taking them again from a segment.
        /// </summary>
        public SegmentRange WithNewOwner(Guid newOwnerGuid)
        {
            return new SegmentRange(newOwnerGuid, Range, LastSeenRangeContent, SegmentHashAtCreation);
        }

        /// <summary>
        /// Merges two sets of SegmentRanges. Segments of the updater set will take precedence over those in 
        /// the original set, by adding the updater's ranges first and only adding the original set's 
        /// ranges if there is no matching comment in the updater ranges.
        /// </summary>
        /// <param name="originalSegmentRanges"></param>
        /// <param name="updaterSegmentRanges"></param>
        /// <returns></returns>
        public static SegmentRange[] MergeRanges(IEnumerable<SegmentRange> originalSegmentRanges,
                                         IEnumerable<SegmentRange> updaterSegmentRanges)
        {
            var toReturn = new List<SegmentRange>();
            var updaterRangesOwnerGuids = new HashSet<Guid>();
            // Updater ranges go in first; any owner that appears there hides all of that owner's
            // original ranges, not just overlapping ones.
            foreach (var range in updaterSegmentRanges)
            {
                toReturn.Add(range);
                updaterRangesOwnerGuids.Add(range.OwnerGuid);

            }
            foreach (var range in originalSegmentRanges)
            {
                if (!updaterRangesOwnerGuids.Contains(range.OwnerGuid))
                    toReturn.Add(range);
            }
            return toReturn.ToArray();
        }

        /// <summary>
        /// Tries to recreate a list of segment ranges from the updated text of a segment (if it still 
        /// contains the range's last seen range content.
        /// </summary>
        /// <param name="seg"></param>
        /// <param name="segmentRanges"></param>
        /// <returns></returns>
        public static List<SegmentRange> RegenerateSegmentRanges(Segment seg, IEnumerable<SegmentRange> segmentRanges)
        {
            var segLength = seg.Length;

            var regeneratedSegmentRanges = new List<SegmentRange>();
            foreach (var sr in segmentRanges)
            {
                SegmentText foundText;
                try
                {
                    // Substring throws when the old range no longer fits the new text; such ranges
                    // are dropped without notice.
                    foundText = seg.ChangeTrackedText.Substring(
                    sr.Range.Start, sr.Range.Length);
                }
                catch (ArgumentOutOfRangeException)
                {
                    continue;
                }

                // A range is kept only if the text at the same position is unchanged; moved text
                // is not searched for. The rebuilt range takes the new segment's hash and content.
                if (sr.Range.Start.Value + sr.Range.Length <= segLength && object.Equals(foundText, sr.LastSeenRangeContent.ChangeTrackedText))
                {
                    var regeneratedRange =
                        new SegmentRange(sr.OwnerGuid, sr.Range.Start, sr.Range.Length, seg);
                    regeneratedSegmentRanges.Add(regeneratedRange);
                }
            }
            return regeneratedSegmentRanges;
        }

        #region IEquatable<Range> Members

        public bool Equals(SegmentRange other)
        {
            if (ReferenceEquals(other, null)) return false;
            // Equality also needs the same creation hash and content, while GetHashCode uses only
            // OwnerGuid, which stays consistent because equal ranges share an owner.
            if (Range != other.Range) return false;
            if (OwnerGuid != other.OwnerGuid) return false;
            if (SegmentHashAtCreation != other.SegmentHashAtCreation) return false;
            // Throws when LastSeenRangeContent is null, which the byte-buffer constructor allows.
            if (!LastSeenRangeContent.Equals(other.LastSeenRangeContent)) return false;
            return true;
        }

        #endregion

        public override bool Equals(object other)
        {
            return Equals(other as SegmentRange);
        }

        public override int GetHashCode()
        {
            return OwnerGuid.GetHashCode();
        }

        #region IComparable<SegmentRange> Members

        public int CompareTo(SegmentRange other)
        {
            // Order is owner first, then start, then length, so the ranges of one owner sort
            // together by position.
            int result = OwnerGuid.CompareTo(other.OwnerGuid);
            if (result != 0) return result;

            result = Range.Start.Value.CompareTo(other.Range.Start.Value);
            if (result != 0) return result;

            result = Range.Length.CompareTo(other.Range.Length);
            return result;
        }

        #endregion

        #region ICompactSerializable Members

        public void CompactSave(ByteBuffer buf)
        {
            // Flag 1 records whether content follows; the write order below must match the reading
            // constructor.
            CompactSerializationHelper helper = new CompactSerializationHelper(buf, false, false);
            if (LastSeenRangeContent != null)
                helper.SetFlag(1);
            helper.SaveFlags();
            buf.WriteCompactNumber(Range.Start.Value);
            buf.WriteCompactNumber(Range.Length);
            buf.WriteGUID(OwnerGuid);
            buf.WriteInt(SegmentHashAtCreation);
            if (LastSeenRangeContent != null)
                LastSeenRangeContent.CompactSave(buf);
        }

        /// <summary>
        /// Reads the fields in the same order CompactSave writes them; skip bytes let it pass over
        /// any data it does not read.
        /// </summary>
        public SegmentRange(ByteBuffer buf)
        {
            CompactSerializationHelper serializationHelper = new CompactSerializationHelper(buf);
            CharIndex loadedStart = buf.ReadCompactNumber();
            int loadedLength = buf.ReadCompactNumber();
            Range = CharRange.CreateFromStartLength(loadedStart, loadedLength);
            OwnerGuid = buf.ReadGUID();
            SegmentHashAtCreation = buf.ReadInt();
            if (serializationHelper.IsFlagSet(1))
                LastSeenRangeContent = new Segment(buf);

            if (serializationHelper.GetSkipBytes())
                serializationHelper.SkipToEndOfSkipRegion();
        }

        #endregion
    }
    /// <summary>
    /// Holds spelling error info to be sent over the network
    /// </summary>
    public class CachedSpellingError
    {
        public int Start { get; private set; }
        public int Length { get; private set; }
        public bool IsGrammar { get; private set; }

        public CachedSpellingError(int start, int length, bool isGrammar)
        {
            Start = start;
            Length = length;
            IsGrammar = isGrammar;
        }
    }
}
