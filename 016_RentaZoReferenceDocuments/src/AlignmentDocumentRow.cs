/*
 * Wraps a stored DocumentRow with a decoded AlignmentRowTag, kept as an object alongside the tag
 * bytes held by the base row. Each constructor builds or decodes the tag and then sets the tag's
 * last-changed time and user from the newest of the tag, source segment and target segment
 * modification data. Equality compares segments, RowIDs, link type, cross guid and confidence.
 */
namespace RentaZo.ReferenceDocuments
{
	using System;
	using Bridarix.Utils.Serialization;
	using RentaZo.CoreStructures;
    using RentaZo.ReferenceDocuments.Common;
	using RentaZo.ReferenceDocuments.Alignment;
	using RentaZo.CoreStructures.RowDecorations;


	/// <summary>
	/// This structure represents a row in an alignment.
	/// </summary>
	public class AlignmentDocumentRow : DocumentRow, IEquatable<AlignmentDocumentRow>
    {
        private RentaZo.ReferenceDocuments.Common.AlignmentRowTag rowTag;

        public RentaZo.ReferenceDocuments.Common.AlignmentRowTag RowTag
        {
            get
            {
                return this.rowTag;
            }
            set { rowTag = value; }
        }

        /// <summary>
        /// RowIDs are compared only when both rows have the meta on that side, so a meta missing on
        /// either side never makes rows unequal; row index, split positions and times are not
        /// compared.
        /// </summary>
        public bool Equals(AlignmentDocumentRow other)
        {
            if (other == null)
            {
                return false;
            }
            if (!Object.Equals(this.SourceSegment, other.SourceSegment))
            {
                return false;
            }
            if (this.rowTag.SourceMeta != null && other.rowTag.SourceMeta != null && this.rowTag.SourceMeta.RowID != other.rowTag.SourceMeta.RowID)
            {
                return false;
            }
            if (!Object.Equals(this.TargetSegment, other.TargetSegment))
            {
                return false;
            }
            if (this.rowTag.TargetMeta != null && other.rowTag.TargetMeta != null && this.rowTag.TargetMeta.RowID != other.rowTag.TargetMeta.RowID)
            {
                return false;
            }
            if (this.rowTag.Type != other.rowTag.Type)
            {
                return false;
            }
            if (this.rowTag.CrossGuid != other.rowTag.CrossGuid)
            {
                return false;
            }
            if (this.rowTag.Confidence != other.rowTag.Confidence)
            {
                return false;
            }
            return true;
        }

        public override bool Equals(Object obj)
        {
            if (obj == null)
            {
                return base.Equals(obj);
            }

            if (!(obj is AlignmentDocumentRow))
                throw new InvalidCastException("The 'obj' argument is not an AlignmentDocumentRow object.");
            else
                return this.Equals(obj as AlignmentDocumentRow);
        }

        public override int GetHashCode()
        {
            return 0;
        }

        /// <summary>
        /// Picks the latest of the tag, source segment and target segment modification times
        /// together with its user, and a tie keeps the earlier candidate, tag first. For example
        /// tag 10:00, source 11:00 and target 11:00 give 11:00 with the source segment's user.
        /// </summary>
        private void setLastChanged()
        {
            DateTime lc = this.TagModifTime;
            string lcUserName = this.TagModifUser;

            if (this.SourceSegModifTime > lc)
            {
                lc = this.SourceSegModifTime;
                lcUserName = this.SourceSegModifUser;
            }
            if (this.TargetSegModifTime > lc)
            {
                lc = this.TargetSegModifTime;
                lcUserName = this.TargetSegModifUser;
            }

            this.rowTag.LastChanged = lc;
            this.rowTag.UserName = lcUserName;
        }

        /// <summary>
        /// The tag is serialized into the base row before the meta checks and before setLastChanged
        /// updates its time and user, so the stored bytes hold the tag as passed in. A present
        /// segment without its meta, or a meta without its segment, throws.
        /// </summary>
        public AlignmentDocumentRow(int rix, Segment source, Segment target, AlignmentRowTag rowTag)
            : base((uint)rix, source, target, Bridarix.Utils.Serialization.ByteBuffer.CompactSaveAndGetBytes(rowTag), rowTag.UserName, rowTag.LastChanged)
		{
            if (((source != null) && (rowTag.SourceMeta == null)) || ((source == null) && (rowTag.SourceMeta != null)))
            {
                throw new ArgumentException("Source segment and source meta must be null or non-null together");
            }
            if (((target != null) && (rowTag.TargetMeta == null)) || ((target == null) && (rowTag.TargetMeta != null)))
            {
                throw new ArgumentException("Target segment and target meta must be null or non-null together");
            }
            this.rowTag = rowTag;
            this.setLastChanged();
        }
			
        /// <summary>
        /// Decodes the tag from the base row's Tag bytes, then refreshes its time and user from the
        /// row's modification data.
        /// </summary>
        public AlignmentDocumentRow(ByteBuffer buf) : base(buf)
		{
            this.RowTag = ByteBuffer.CreateAndCompactLoad(this.Tag, b => new AlignmentRowTag(b));
            this.setLastChanged();
		}

        #region IRow Members

        /// <summary>
        /// Builds on an existing DocumentRow, reading its tag through a ByteBuffer over the whole
        /// tag array.
        /// </summary>
        public AlignmentDocumentRow(DocumentRow row) : base(row)
        {
            Bridarix.Utils.Serialization.ByteBuffer rowTagBuf = new Bridarix.Utils.Serialization.ByteBuffer(this.Tag, this.Tag.Length);
            this.rowTag = new AlignmentRowTag(rowTagBuf);
            this.setLastChanged();
        }

        #endregion

        // The undo item's diff ranges (DocumentUndoRedoItem), stored as one array.
        internal static void CompactSaveDiffRanges(ByteBuffer buf, StorageDiffRange[] ranges)
        {
            buf.CompactSaveArray(ranges);
        }

        /// <summary>
        /// Reads back an array written by CompactSaveDiffRanges, building each StorageDiffRange
        /// from the buffer.
        /// </summary>
        internal static StorageDiffRange[] CompactLoadDiffRanges(ByteBuffer buf)
        {
            return buf.CreateAndCompactLoadArray(false, b => new StorageDiffRange(b));
        }

    }
}
