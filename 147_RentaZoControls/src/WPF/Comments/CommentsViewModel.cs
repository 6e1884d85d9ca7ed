using System.Collections.Generic;
using RentaZo.Controls.WPF.Common;

namespace RentaZo.Controls.WPF.Comments
{
    /// <summary>The comments of a row (or of the comment editor) and the one selected among them.</summary>
    public class CommentsViewModel : ViewModelBase
    {
        private CommentViewModel selectedItem;

        public CommentsViewModel(List<CommentViewModel> comments)
        {
            CommentViewModels = comments ?? new List<CommentViewModel>();
        }

        public List<CommentViewModel> CommentViewModels { get; }

        public CommentViewModel SelectedItem
        {
            get { return selectedItem; }
            set { Set(ref selectedItem, value); }
        }
    }
}
