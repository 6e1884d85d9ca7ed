using System;
using RentaZo.CoreStructures;
using RentaZo.CoreStructures.DocElements.ChangeTracking;

namespace RentaZo.Controls.WPF.Comments
{
    /// <summary>
    /// What a comment's view model needs besides the comment: the text its range covers, the
    /// callbacks for delete and edit, and what the current user may do with it.
    /// </summary>
    public class CommentContextDescriptor
    {
        public Segment RangeText { get; }
        public bool CommentRangeExists { get; }
        public string Locale { get; }
        public Action<Guid> CommentDeleted { get; }
        public Action<Guid> EditComment { get; }
        public bool ReadOnly { get; }
        public bool IsOwner { get; }
        public bool UserCanDeleteAnyComment { get; }
        public UsersOrderByEditTime UserIndices { get; }

        public CommentContextDescriptor(Segment rangeText, bool commentRangeExists, string locale, Action<Guid> commentDeleted,
            Action<Guid> editComment, bool readOnly, bool isOwner, bool userCanDeleteAnyComment, UsersOrderByEditTime userIndices)
        {
            RangeText = rangeText;
            CommentRangeExists = commentRangeExists;
            Locale = locale;
            CommentDeleted = commentDeleted;
            EditComment = editComment;
            ReadOnly = readOnly;
            IsOwner = isOwner;
            UserCanDeleteAnyComment = userCanDeleteAnyComment;
            UserIndices = userIndices;
        }
    }
}
