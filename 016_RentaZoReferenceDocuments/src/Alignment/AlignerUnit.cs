using RentaZo.CoreStructures;
using RentaZo.CoreStructures.RowDecorations;
using System;
using System.Collections.Generic;

namespace RentaZo.ReferenceDocuments.Alignment
{
    /// <summary>
    /// Unit for document alignment
    /// </summary>
    public class AlignerUnit
    {
        /// <summary>
        /// Unique identifier of the unit
        /// </summary>
        public readonly Guid Id;

        /// <summary>
        /// Source/Target segment of the unit
        /// </summary>
        public Segment Segment
        {
            get => segment;
            // Every assigned segment is normalised to its final markup, including the one passed
            // to the constructor.
            set => segment = value.GetFinalSegmentMarkupOrNull();
        }

        private Segment segment;

        /// <summary>
        /// Meta info for the row
        /// </summary>
        public readonly RowMeta Meta;

        /// <summary>
        /// Index of the row in the corpus
        /// </summary>
        public readonly int CorpusRowIndex;

        /// <summary>
        /// Indicates if the row was explicitly joined/splitted by the user
        /// Such intentional operation must be preserved during the alignment
        /// </summary>
        public readonly bool SplitJoinByUser;

        /// <summary>
        /// List of indices in the segment that specifies the split positions. This
        /// is meaningful only in case the unit is a result of a previous split. It marks
        /// the split positions that resulted in the current unit.
        /// </summary>
        public readonly List<int> SplitPosList;

        /// <summary>
        /// Actual list of SubSegments which in the alignerunit's segment
        /// </summary>
        public readonly List<SubSegmentLookupInfo> SubSegmentLookupInfos;

        /// <summary>
        /// VectorCache is never set by the constructor, so it stays null until someone assigns it.
        /// </summary>
        public Dictionary<long,int> VectorCache;

        public AlignerUnit(Segment newSegm, RowMeta newMeta, Guid newId, bool newSplitJoinByUser, List<int> newSplitPos, List<SubSegmentLookupInfo> newSubSegm)
        {
            this.Segment = newSegm;
            this.Meta = newMeta;
            this.Id = newId;
            this.SplitJoinByUser = newSplitJoinByUser;
            this.SplitPosList = newSplitPos;
            this.SubSegmentLookupInfos = newSubSegm;
        }

        /// <summary>
        /// This will reset all inline tags when called. This function is designed to be called
        /// after a manual alignment, when there's a need to distribute the contents of two segments
        /// over more than two.
        /// </summary>
        public void ResetTags()
        {
            //Resets the inline and structural tags.
            SegmentBuilder sb = new SegmentBuilder();
            // Inline tags are dropped, and structural tags are rewritten without their flags, so the
            // unit keeps only plain text and bare structural tags.
            foreach (FormattedChar fc in this.Segment.FinalText)
            {
                if (!fc.IsInlineTag)
                {
                    if (fc.IsStructuralTag)
                        sb.AppendStructuralTag(); //without flags
                    else sb.AppendFormattedChar(fc);
                }
            }
            this.Segment = sb.ToSegment();
        }
    }
}
