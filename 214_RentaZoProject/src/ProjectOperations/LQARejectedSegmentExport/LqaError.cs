/*
 * Describes one LQA error found on a segment: its original and corrected text, a category triple,
 * the affected range and its reviewer comments. Instances are immutable; the public constructor
 * checks every input and stores the final markup of both segments, while the ByteBuffer
 * constructor rebuilds a saved instance without those checks. CompactSave and the loading
 * constructor must keep the same field order, and two flags tell the reader whether subcategory
 * and severity were written.
 */
using Bridarix.Utils;
using Bridarix.Utils.Serialization;
using RentaZo.CoreStructures;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace RentaZo.Project.ProjectOperations.LQARejectedSegmentExport
{
    public class LqaError : ICompactSerializable
    {
        /// <summary>
        /// Category is required; subcategory and severity may be null.
        /// </summary>
        public class TypeInfo
        {
            public string Category { get; }
            public string Subcategory { get; }
            public string Severity { get; }

            public TypeInfo(string category, string subcategory, string severity)
            {
                if (category == null)
                {
                    throw new ArgumentNullException(nameof(category));
                }

                this.Category = category;
                this.Subcategory = subcategory;
                this.Severity = severity;
            }

            /// <summary>
            /// A null subcategory or severity prints as a dash, e.g. category Accuracy, null
            /// subcategory and severity Minor gives Accuracy/-/Minor, while an empty string prints
            /// nothing between the slashes.
            /// </summary>
            public override string ToString()
            {
                return string.Format(
                    "{0}/{1}/{2}",
                    this.Category, this.Subcategory ?? "-", this.Severity ?? "-");
            }
        }

        public Segment OriginalText { get; }
        public Segment CorrectedText { get; }
        /// <summary>
        /// Holds a copy made by ToList, so later changes to the enumerable passed in do not reach
        /// it.
        /// </summary>
        public readonly IReadOnlyCollection<LQACommentItem> Comments;
        public LqaError.TypeInfo ErrorType { get; }
        public IntRange Range { get; }

        /// <summary>
        /// Bit values for the compact flags; each marks that the matching string was written.
        /// </summary>
        private const int SubcategoryExistsFlag = 1;
        private const int SeverityExistsFlag = 2;

        /// <summary>
        /// Returns a dash when there are no comments; otherwise one line per comment with creator,
        /// local long date and short time, and text.
        /// </summary>
        public string CommentsAsString
        {
            get
            {
                if (!this.Comments.Any())
                {
                    return "-";
                }

                var s = new StringBuilder();
                foreach (var comment in this.Comments)
                {
                    DateTime localCreationTime = comment.CreationTimeUTC.AsLocalDateTime();
                    s.AppendLine($"{comment.Creator} ({localCreationTime.ToLongDateString()} {localCreationTime.ToShortTimeString()}): {comment.CommentText}");
                }

                // Drops the newline AppendLine added after the last comment, so two comments give
                // exactly one line break.
                s.Remove(s.Length - Environment.NewLine.Length, Environment.NewLine.Length);

                return s.ToString();
            }
        }

        public LqaError(
            Segment originalText,
            Segment correctedText,
            IEnumerable<LQACommentItem> comments,
            LqaError.TypeInfo errorType,
            IntRange range)
        {
            if (correctedText == null)
            {
                throw new ArgumentNullException(nameof(correctedText));
            }

            if (originalText == null)
            {
                throw new ArgumentNullException(nameof(originalText));
            }

            if (comments == null)
            {
                throw new ArgumentNullException(nameof(comments));
            }

            if (errorType == null)
            {
                throw new ArgumentNullException(nameof(errorType));
            }

            // Only the sentinel IntRange.Invalid is rejected; other ranges are not checked against
            // the segment.
            if (range == IntRange.Invalid)
            {
                throw new ArgumentOutOfRangeException(nameof(range), "range cannot be invalid.");
            }

            // Keeps the result of GetFinalSegmentMarkup rather than the segments passed in.
            this.OriginalText = originalText.GetFinalSegmentMarkup();
            this.CorrectedText = correctedText.GetFinalSegmentMarkup();
            this.Comments = comments.ToList();
            this.ErrorType = errorType;
            this.Range = range;
        }

        public void CompactSave(ByteBuffer buf)
        {
            CompactSerializationHelper ser = new CompactSerializationHelper(buf, false, false);
            // A null or empty string leaves its flag clear and is not written, so after loading it
            // comes back as null, not empty.
            if (!string.IsNullOrEmpty(this.ErrorType.Subcategory))
            {
                ser.SetFlag(SubcategoryExistsFlag);
            }
            if (!string.IsNullOrEmpty(this.ErrorType.Severity))
            {
                ser.SetFlag(SeverityExistsFlag);
            }
            ser.SaveFlags();

            // Corrected text precedes original text in the buffer, and the loading constructor
            // reads them in that order.
            this.CorrectedText.CompactSave(buf);
            this.OriginalText.CompactSave(buf);

            buf.WriteString(this.ErrorType.Category);
            buf.WriteString_IfNotNullOrEmpty(this.ErrorType.Subcategory);
            buf.WriteString_IfNotNullOrEmpty(this.ErrorType.Severity);

            // The range is stored as start and length and rebuilt with CreateFromStartLength.
            buf.WriteCompactNumber(this.Range.Start);
            buf.WriteCompactNumber(this.Range.Length);

            buf.CompactSaveArray<LQACommentItem>(this.Comments.ToList(), false);
        }

        /// <summary>
        /// Reads fields in CompactSave order and assigns them directly, skipping the null checks
        /// and markup step of the other constructor.
        /// </summary>
        public LqaError(ByteBuffer buf)
        {
            CompactSerializationHelper ser = new CompactSerializationHelper(buf);

            this.CorrectedText = new Segment(buf);
            this.OriginalText = new Segment(buf);
            string category = buf.ReadString();
            string subcategory = ser.IsFlagSet(SubcategoryExistsFlag) ? buf.ReadString() : null;
            string severity = ser.IsFlagSet(SeverityExistsFlag) ? buf.ReadString() : null;
            this.ErrorType = new LqaError.TypeInfo(category, subcategory, severity);

            int rangeStart = buf.ReadCompactNumber();
            int rangeLength = buf.ReadCompactNumber();
            this.Range = IntRange.CreateFromStartLength(rangeStart, rangeLength);

            // The false argument mirrors the one passed to CompactSaveArray when saving.
            this.Comments = buf.CreateAndCompactLoadArray<LQACommentItem>(false, b => new LQACommentItem(b));
        }
    }
}
