using RentaZo.Controls.WPF.Common;

namespace RentaZo.Controls.WPF.Comments
{
    /// <summary>
    /// The active row's context identifier (with the part of it to highlight) and its comments,
    /// as the editor's comment pane shows them.
    /// </summary>
    public class CommentsAndContextIdViewModel : ViewModelBase
    {
        private CommentsViewModel comments;
        private string contextId;
        private int contextIdSelectionStart;
        private int contextIdSelectionLength;

        public CommentsViewModel Comments
        {
            get { return comments; }
            set
            {
                if (Set(ref comments, value)) RaisePropertyChanged(nameof(HasComments));
            }
        }

        public bool HasComments => comments != null && comments.CommentViewModels.Count > 0;

        public string ContextId
        {
            get { return contextId; }
            set
            {
                if (Set(ref contextId, value)) RaisePropertyChanged(nameof(HasContextID));
            }
        }

        public bool HasContextID => !string.IsNullOrEmpty(contextId);

        public int ContextIdSelectionStart
        {
            get { return contextIdSelectionStart; }
            set { Set(ref contextIdSelectionStart, value); }
        }

        public int ContextIdSelectionLength
        {
            get { return contextIdSelectionLength; }
            set { Set(ref contextIdSelectionLength, value); }
        }
    }
}
