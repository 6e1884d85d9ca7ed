using System.Windows.Media;

namespace RentaZo.Controls.WPF.Common
{
    /// <summary>
    /// One category of SingleColumnCategorySelectorView's list: its id, display name and icon (the active
    /// icon while IsActive, that is while hovered or selected). IsLastInGroup marks the last category of a
    /// group (Muse, ignore lists, QA settings, corpus settings close one); IsEnabled is set for every category.
    /// (In no part of the first commit: written from SingleColumnCategorySelectorViewModel and its view.)
    /// </summary>
    public class CategoryListElementModel : ViewModelBase
    {
        private readonly ImageSource image;
        private readonly ImageSource activeImage;
        private bool isActive;

        public CategoryListElementModel(string id, ImageSource image, ImageSource activeImage, string name, bool isLastInGroup, bool isEnabled)
        {
            Id = id;
            this.image = image;
            this.activeImage = activeImage;
            Name = name;
            IsLastInGroup = isLastInGroup;
            IsEnabled = isEnabled;
        }

        public string Id { get; }

        public string Name { get; }

        public bool IsLastInGroup { get; }

        public bool IsEnabled { get; }

        public bool IsActive
        {
            get { return isActive; }
            set
            {
                if (Set(ref isActive, value))
                    RaisePropertyChanged(nameof(Image));
            }
        }

        public ImageSource Image
        {
            get { return isActive ? activeImage : image; }
        }
    }
}
