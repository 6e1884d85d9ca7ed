/*
 * Holds one recorded quality-assessment error: category, subcategory and severity indexes,
 * original and corrected segments, an optional comment list, the creator, and two flags, all fixed
 * after construction. Instances come from three places: the public constructor, which reduces both
 * segments to their final markup; the copy constructor, which swaps in new segments; or a
 * ByteBuffer read. CompactSave and the ByteBuffer constructor must stay in step. Both handle flags
 * first, then the GUID, the three indexes and both segments, and only then the optional comments
 * and creator. Equality compares every field, while hashing uses only ErrorID.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using Bridarix.Utils.Serialization;

using CategoryKey = System.String;

namespace RentaZo.CoreStructures {

	public class LQAErrorInfo: IEquatable<LQAErrorInfo>, ICompactSerializable {	
		public readonly Guid ErrorID;
		public readonly int CategoryIdx;
		public readonly int SubCategoryIdx;
		public readonly int SeverityIdx;
		public readonly Segment OriginalText;
        public readonly Segment CorrectedText;
        public readonly string CreatorUser;

        public readonly bool IsCorrectedByReviewer;
        public readonly bool IsRepetition;

        /// <summary>
        /// The same shared instance is handed out by Comments for every error that has no comments.
        /// </summary>
        private static readonly List<LQACommentItem> emptyCommentList = new List<LQACommentItem>();

        /// <summary>
        /// Left null when no comments were supplied, so readers go through Comments or
        /// CommentCount, which turn null into an empty sequence or zero.
        /// </summary>
        private readonly List<LQACommentItem> commentList; // may be null

        private string cachedCommentString = null;
        /// <summary>
        /// Used only by Equals to compare comment lists as one string. It is built once on first
        /// read and then cached. Each comment renders as its creator, then the local short date and
        /// time in parentheses, then its text on its own line. No comments gives an empty string.
        /// </summary>
        private string CommentAsString {
            get {
                if (cachedCommentString == null) {
                    if (commentList == null) {
                        cachedCommentString = "";
                    } else {
                        StringBuilder builder = new StringBuilder();

                        foreach (LQACommentItem comment in commentList) {
                            builder.Append(comment.Creator + " ");
                            DateTime date = comment.CreationTimeUTC.AsLocalDateTime();
                            builder.Append("(" + date.ToShortDateString() + " " + date.ToShortTimeString() + "): ");
                            builder.AppendLine(comment.CommentText);
                        }

                        cachedCommentString = builder.ToString();
                    }
                }
                return cachedCommentString;
            }
        }

        public IEnumerable<LQACommentItem> Comments {
            get {
                if (commentList != null)
                    return commentList;
                return emptyCommentList;
            }
        }

        public int CommentCount {
            get {
                if (commentList != null)
                    return commentList.Count;
                return 0;
            }
        }

        /// <summary>
        /// Formats any comment list in the same layout as CommentAsString, but with the long date
        /// form.
        /// </summary>
        public static string CreateComment(List<LQACommentItem> commentList) {
            StringBuilder builder = new StringBuilder();

            foreach (LQACommentItem comment in commentList) {
                builder.Append(comment.Creator + " ");
                DateTime date = comment.CreationTimeUTC.AsLocalDateTime();
                builder.Append("(" + date.ToLongDateString() + " " + date.ToShortTimeString() + "): ");
                builder.AppendLine(comment.CommentText);
            }
            return builder.ToString();
        }

        private LQAErrorInfo(Guid id, int catIdx, int subCatIdx, int severityIdx, List<LQACommentItem> commentSource, string creatorUser, bool isRevCorrected, bool isRepetition) {
            ErrorID = id;
            CategoryIdx = catIdx;
            SubCategoryIdx = subCatIdx;
            SeverityIdx = severityIdx;
            // A null or empty source leaves commentList null, so an error without comments is
            // saved with the comment flag clear.
            if (commentSource != null && commentSource.Count > 0)
                commentList = new List<LQACommentItem>(commentSource);
            CreatorUser = creatorUser;
            IsCorrectedByReviewer = isRevCorrected;
            IsRepetition = isRepetition;
        }

        public LQAErrorInfo(Guid id, int catIdx, int subCatIdx, int severityIdx, Segment originalText, Segment correctedText, List<LQACommentItem> commentSource, string creatorUser, bool isRevCorrected, bool isRepetition)
            : this(id, catIdx, subCatIdx, severityIdx, commentSource, creatorUser, isRevCorrected, isRepetition) {
            // Segments are reduced to their final markup here, whereas the copy constructor stores
            // its segments as given.
            this.OriginalText = originalText.GetFinalSegmentMarkup();
            this.CorrectedText = correctedText.GetFinalSegmentMarkup();
        }

		/// <summary>
		/// Copy constructor with some data replaced.
        /// </summary>
        public LQAErrorInfo(LQAErrorInfo errorInfo, Segment originalText, Segment correctedText = null)
            : this(errorInfo.ErrorID, errorInfo.CategoryIdx, errorInfo.SubCategoryIdx, errorInfo.SeverityIdx, errorInfo.Comments.ToList(), errorInfo.CreatorUser, errorInfo.IsCorrectedByReviewer, errorInfo.IsRepetition) {
            this.OriginalText = originalText;
            // With no corrected segment, the corrected text is the original, so the pair reads as
            // unchanged.
            this.CorrectedText = correctedText == null ? this.OriginalText : correctedText;
        }

		public bool Equals(LQAErrorInfo other) {
			if(other == null)
				return false;
			if(! ErrorID.Equals(other.ErrorID))
				return false;
			if(
				CategoryIdx != other.CategoryIdx ||
				SubCategoryIdx != other.SubCategoryIdx ||
				SeverityIdx != other.SeverityIdx
			)
				return false;
			// Comments are compared by their rendered text, so two lists match when creators,
			// local timestamps at display precision, and texts all render alike.
			if(
				! Segment.Equals( OriginalText, other.OriginalText ) ||
				! Segment.Equals( CorrectedText, other.CorrectedText ) ||
				CommentAsString != other.CommentAsString )
				return false;
			if(
                IsCorrectedByReviewer != other.IsCorrectedByReviewer ||
                IsRepetition != other.IsRepetition
			)
				return false;
			return true;
		}

		public override bool Equals(object other) {
			return Equals(other as LQAErrorInfo);
		}

		/// <summary>
		/// Hashes only ErrorID, which stays consistent with Equals because equal objects always
		/// share an ID.
		/// </summary>
		public override int GetHashCode() {
			return ErrorID.GetHashCode();
		}

        public void CompactSave(ByteBuffer buf) {
            CompactSerializationHelper helper = new CompactSerializationHelper(buf, false, false);
            if (this.IsCorrectedByReviewer)
                helper.SetFlag(0x01);
            if (this.IsRepetition)
                helper.SetFlag(0x02);
            // These two flags tell the reader whether the trailing comment array and creator
            // string follow the fixed fields.
            if (this.commentList != null && this.commentList.Count > 0)
                helper.SetFlag(0x03);
            if (!String.IsNullOrEmpty(this.CreatorUser))
                helper.SetFlag(0x04);
            helper.SaveFlags();

            buf.WriteGUID(this.ErrorID);
            buf.WriteCompactNumber(CategoryIdx);
            // Subcategory and severity are written plus one, so an index of -1 is stored as 0. For
            // example, SubCategoryIdx 2 is written as 3 and read back as 2.
            buf.WriteCompactNumber(SubCategoryIdx + 1);
            buf.WriteCompactNumber(SeverityIdx + 1);
            this.OriginalText.CompactSave(buf);
            this.CorrectedText.CompactSave(buf);

            // Written under exactly the condition that set its flag, so the reader's flag check
            // matches what is present.
            if (this.commentList != null && this.commentList.Count > 0)
                buf.CompactSaveArray<LQACommentItem>(this.commentList, false);

            if (!String.IsNullOrEmpty(this.CreatorUser))
                buf.WriteString(this.CreatorUser);
        }

        public LQAErrorInfo(ByteBuffer buf) {
            // Reading the flags here consumes them from the buffer before the GUID and the other
            // fields are read.
            CompactSerializationHelper helper = new CompactSerializationHelper(buf);
            this.IsCorrectedByReviewer = helper.IsFlagSet(0x01);
            this.IsRepetition = helper.IsFlagSet(0x02);

            this.ErrorID = buf.ReadGUID();
            this.CategoryIdx = buf.ReadCompactNumber();
            this.SubCategoryIdx = buf.ReadCompactNumber() - 1;
            this.SeverityIdx = buf.ReadCompactNumber() - 1;
            this.OriginalText = new Segment(buf);
            this.CorrectedText = new Segment(buf);
            // Without the flag, commentList stays null, just as it does in the other constructors
            // for an error with no comments.
            if (helper.IsFlagSet(0x03))
                this.commentList = buf.CreateAndCompactLoadArray<LQACommentItem>(false, b => new LQACommentItem(b)).ToList();
            if (helper.IsFlagSet(0x04))
                this.CreatorUser = buf.ReadString();
            
            // Moves past any bytes in this record's region beyond the fields read above, so the
            // next record starts at the right position.
            helper.GetSkipBytes_SkipToEndOfSkipRegion();
        }
	}
}
