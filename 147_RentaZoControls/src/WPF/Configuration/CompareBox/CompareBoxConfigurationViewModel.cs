/*
 * View model that holds the observable list of compare box item settings shown by the
 * configuration view.
 */
using System.Collections.ObjectModel;
using GalaSoft.MvvmLight;
using static RentaZo.Controls.WPF.Configuration.CompareBox.CompareBoxConfigurationItemViewModel;

namespace RentaZo.Controls.WPF.Configuration.CompareBox
{
    public class CompareBoxConfigurationViewModel
            : ViewModelBase
    {
        private ObservableCollection<CompareBoxConfigurationItemViewModel> _items;

        public ObservableCollection<CompareBoxConfigurationItemViewModel> Items
        {
            get
            {
                return _items;
            }
            // Replacing the whole collection raises Items change notification. Edits inside the
            // collection are reported by the ObservableCollection itself.
            set
            {
                Set(() => Items, ref _items, value);
            }
        }
    }
}
