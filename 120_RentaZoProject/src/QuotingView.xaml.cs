/*
 * Code-behind for a localized content control; the second constructor also binds the supplied
 * quoting view model as data context.
 */
using System.Windows.Controls;
using Bridarix.Utils.GUI;

namespace RentaZo.Project {

    [RentaZoLocalized]
    internal partial class QuotingView : ContentControl {

        public QuotingView() {
            InitializeComponent();
        }

        public QuotingView(QuotingViewModel viewModel) : this() {
            DataContext = viewModel;
        }
    }
}
