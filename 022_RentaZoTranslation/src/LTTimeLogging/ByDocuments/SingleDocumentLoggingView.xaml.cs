/*
 * Code-behind for a window for a single document that, once loaded, removes its Loaded handler and
 * awaits the view model's edit-time fetch, so the fetch runs once.
 */
using System.Windows;
using RentaZo.Translation.LTTimeLogging.Common;
using RentaZo.Translation.LTTimeLogging.Common.ViewModels;
using RentaZo.Utils.Gui;

namespace RentaZo.Translation.LTTimeLogging.ByDocuments
{
    [NonLocalized]
    public partial class SingleDocumentLoggingView : LoggingWindow<SingleDocumentLoggingViewModel>
    {
        public SingleDocumentLoggingView()
        {
            InitializeComponent();
            Loaded += onLoaded;
        }

        private async void onLoaded(object sender, RoutedEventArgs e)
        {
            Loaded -= onLoaded;
            await ViewModel.GetEditTimeAsync();
        }
    }
}
