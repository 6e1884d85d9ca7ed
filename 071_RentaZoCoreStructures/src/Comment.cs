using System;
using System.Collections.Generic;
using Bridarix.Utils;
using Bridarix.Utils.Serialization;

namespace RentaZo.CoreStructures
{
	/// <summary>
	/// A comment on a row, on a side of it or on the document. It does not change: deleting makes
	/// a deleted copy (AsDeleted) that keeps the id, so the deletion travels in merges.
	/// </summary>
	public class Comment : ICompactSerializable
	{
		// 144's PO filter: a comment a filter reads from the document, on the row
		public const CommentOrigin OriginConverter = CommentOrigin.SourceFile;
		public const CommentAppliesTo RowAndGroup = CommentAppliesTo.Row;

		public Guid CommentID { get; private set; }
		public string Text { get; private set; }
		public string CreatorUser { get; private set; }
		public TimeStamp CreationTime { get; private set; }
		public byte Category { get; private set; }
		public CommentAppliesTo AppliesTo { get; private set; }
		public CommentOrigin Origin { get; private set; }
		public bool IsDeleted { get; private set; }

		/// <summary>
		/// A new comment with a new id.
		/// </summary>
		public Comment(string text, string creatorUser, TimeStamp creationTime, byte category, CommentOrigin origin,
			CommentAppliesTo appliesTo = CommentAppliesTo.Row)
			: this(Guid.NewGuid(), text, creatorUser, creationTime, category, appliesTo, origin, false)
		{
		}

		public Comment(Guid commentID, string text, string creatorUser, TimeStamp creationTime, byte category,
			CommentAppliesTo appliesTo, CommentOrigin origin, bool isDeleted)
		{
			CommentID = commentID;
			Text = text ?? "";
			CreatorUser = creatorUser ?? "";
			CreationTime = creationTime ?? TimeStamp.MinValue;
			Category = category;
			AppliesTo = appliesTo;
			Origin = origin;
			IsDeleted = isDeleted;
		}

		/// <summary>
		/// Equal by value; the creation time counts only with compareCreationTime.
		/// </summary>
		public bool Equals(Comment other, bool compareCreationTime)
		{
			return other != null && CommentID == other.CommentID && Text == other.Text && CreatorUser == other.CreatorUser
				&& Category == other.Category && AppliesTo == other.AppliesTo && Origin == other.Origin && IsDeleted == other.IsDeleted
				&& (!compareCreationTime || CreationTime == other.CreationTime);
		}

		public Comment AsDeleted()
		{
			return new Comment(CommentID, Text, CreatorUser, CreationTime, Category, AppliesTo, Origin, true);
		}

		/// <summary>
		/// A copy under a new id; deleted only with isDeleted.
		/// </summary>
		public Comment WithNewId(bool isDeleted = false)
		{
			return new Comment(Guid.NewGuid(), Text, CreatorUser, CreationTime, Category, AppliesTo, Origin, isDeleted);
		}

		/// <summary>
		/// Of all but the id, for telling whether two lists hold the same comments.
		/// </summary>
		public int GetHashCodeWithoutId()
		{
			return (Text + "\n" + CreatorUser + "\n" + CreationTime.Time + "\n" + Category + "\n" + AppliesTo + "\n" + Origin + "\n" + IsDeleted).GetHashCode();
		}

		/// <summary>
		/// Of all but the id, the creator and the creation time: the same comment made again (as a
		/// field comment of a reimported file). Written from its callers (214's XTranslateControllerBase).
		/// </summary>
		public int GetHashCodeWithoutIdAndCreationInfo()
		{
			return (Text + "\n" + Category + "\n" + AppliesTo + "\n" + Origin + "\n" + IsDeleted).GetHashCode();
		}

		/// <summary>
		/// The original comments with the updater's: a comment of the updater replaces the one
		/// of the same id, or is added. With commentDeletionDisabled, a deleted comment of the
		/// updater does not delete the original one.
		/// </summary>
		public static List<Comment> MergeLists(IEnumerable<Comment> original, IEnumerable<Comment> updater, bool commentDeletionDisabled)
		{
			var result = new List<Comment>(original);
			foreach (Comment c in updater)
			{
				int ix = result.FindIndex(o => o.CommentID == c.CommentID);
				if (ix == -1)
				{
					result.Add(c);
				}
				else if (!(c.IsDeleted && commentDeletionDisabled))
				{
					result[ix] = c;
				}
			}
			return result;
		}

		public void CompactSave(ByteBuffer buf)
		{
			var helper = new CompactSerializationHelper(buf, false);
			helper.SetFlag_Bool(IsDeleted, 1);
			helper.SaveFlags();
			buf.WriteGUID(CommentID);
			buf.WriteString(Text);
			buf.WriteString(CreatorUser);
			CreationTime.CompactSave(buf);
			buf.WriteByte(Category);
			buf.WriteByte((byte)AppliesTo);
			buf.WriteByte((byte)Origin);
		}

		public Comment(ByteBuffer buf)
		{
			var helper = new CompactSerializationHelper(buf);
			IsDeleted = helper.IsFlagSet(1);
			CommentID = buf.ReadGUID();
			Text = buf.ReadString();
			CreatorUser = buf.ReadString();
			CreationTime = new TimeStamp(buf);
			Category = buf.ReadByte();
			AppliesTo = (CommentAppliesTo)buf.ReadByte();
			Origin = (CommentOrigin)buf.ReadByte();
		}
	}
}
