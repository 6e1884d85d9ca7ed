/*
 * Shows the smart quote warning window: it localizes its texts, binds to the given view model,
 * gives that view model a back reference to the window, and fills the lower message from marked
 * text.
 */
using System.Windows;
using System.Reflection;
using RentaZo.Controls.WPF.Common.InlinesLocalization;
using RentaZo.CommonControls;
using System.Windows.Controls;
using GalaSoft.MvvmLight.CommandWpf;
using RentaZo.CommonControls.WPF;

namespace RentaZo.TranslationEnvironment.AutoCorrect.CustomizeSmartQuotes
{
    public partial class WarningDialog : Window
    {
        public WarningDialog(WarningDialogViewModel viewModel)
        {
            InitializeComponent();
            RentaZo.CommonControls.ControlLocalizerExtensions.SetAllWPFTexts(this, Assembly.GetExecutingAssembly());

            this.DataContext = viewModel;
            viewModel.WarningDialog = this;

            //Setup Lower Message
            InlinesLocalizationHelper.SetMarkedText(tbMessageLower.Inlines, viewModel.MessageLower);
        }

        protected override void OnSourceInitialized(System.EventArgs e)
        {
            base.OnSourceInitialized(e);
            // Runs once the native window exists and strips its minimize and maximize buttons.
            WindowExtensions.HideMinimizeAndMaximizeButtons(this);
        }
    }
}
