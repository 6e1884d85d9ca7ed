/*
 * Holds the search helper, the controller and the start and cancel search commands as settable
 * properties; the empty constructor leaves all four null.
 */
using System.Windows.Input;

namespace RentaZo.Controls.WPF.Common.FreeTextSearchControl
{
    public class SearchBoxViewModel
    {
        public SearchGuiHelper SearchGuiHelper { get; set; }
        public ISearchBoxController SearchBoxController { get; set; }
        public ICommand StartSearchCommand { get; set; }
        public ICommand CancelSearchCommand { get; set; }

        public SearchBoxViewModel()
        {
        }
    }
}
