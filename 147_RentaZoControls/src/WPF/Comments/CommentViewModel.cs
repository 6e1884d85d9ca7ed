using System;
using GalaSoft.MvvmLight.Command;
using RentaZo.Controls.WPF.Common;
using RentaZo.CoreStructures;

namespace RentaZo.Controls.WPF.Comments
{
    /// <summary>
    /// One comment as the comment lists show it: author, time, text and the text of its range,
    /// with edit and delete commands that hand the comment's id to the owner's callbacks.
    /// Only the owner edits; the owner, or a user who may delete any comment, deletes; nothing
    /// in read-only mode.
    /// </summary>
    public class CommentViewModel : ViewModelBase
    {
        private Comment comment;
        private CommentContextDescriptor context;
        private int selectionStart;
        private int selectionLength;
        private bool isSelected;

        public CommentViewModel(Comment comment, CommentContextDescriptor context)
        {
            this.comment = comment;
            this.context = context;
            CommentId = comment.CommentID;
            EditCommand = new RelayCommand(() => context?.EditComment?.Invoke(CommentId), () => CanEdit);
            DeleteCommand = new RelayCommand(() => context?.CommentDeleted?.Invoke(CommentId), () => CanDelete);
        }

        public Guid CommentId { get; }
        public string Text => comment.Text;
        public string CreatorUser => comment.CreatorUser;
        public DateTime CreationTime => comment.CreationTime.ToLocalTime();
        public CommentCategory Category => (CommentCategory)comment.Category;
        public string RangeText => context?.RangeText?.FinalPlainText ?? string.Empty;
        public bool CommentRangeExists => context != null && context.CommentRangeExists;

        /// <summary>The author's place in the document's users ordered by edit time (picks the author's colour).</summary>
        public uint UserIndex => context?.UserIndices?.GetUserIndex(comment.CreatorUser) ?? 0;

        public bool CanEdit => context != null && !context.ReadOnly && context.IsOwner;
        public bool CanDelete => context != null && !context.ReadOnly && (context.IsOwner || context.UserCanDeleteAnyComment);

        public RelayCommand EditCommand { get; }
        public RelayCommand DeleteCommand { get; }

        /// <summary>"author (time): text", with the range's text in quotes before it when the comment has one.</summary>
        public string DisplayText
        {
            get
            {
                var head = $"{CreatorUser} ({CreationTime:g})";
                return RangeText.Length > 0 ? $"{head} \"{RangeText}\": {Text}" : $"{head}: {Text}";
            }
        }

        public int SelectionStart
        {
            get { return selectionStart; }
            set { Set(ref selectionStart, value); }
        }

        public int SelectionLength
        {
            get { return selectionLength; }
            set { Set(ref selectionLength, value); }
        }

        public bool IsSelected
        {
            get { return isSelected; }
            set { Set(ref isSelected, value); }
        }

        public override string ToString() => DisplayText;

        /// <summary>Drops the callbacks so a list that is thrown away keeps nothing of its owner alive.</summary>
        public override void Cleanup()
        {
            context = null;
            base.Cleanup();
        }
    }
}
