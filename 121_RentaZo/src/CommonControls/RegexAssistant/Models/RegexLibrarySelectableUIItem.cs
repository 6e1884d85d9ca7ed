using System.ComponentModel;

namespace RentaZo.CommonControls.RegexAssistant.Models
{
    public class RegexLibrarySelectableUIItem : INotifyPropertyChanged
    {
        bool isSelected;
        public bool IsSelected
        {
            get { return isSelected; }
            set { isSelected = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("IsSelected")); }
        }

        public RegexLibraryUIItem Item { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
