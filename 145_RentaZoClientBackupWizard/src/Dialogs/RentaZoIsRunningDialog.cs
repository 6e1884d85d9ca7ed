/*
 * Content dialog with an IsRestore flag, false by default, which callers can set before ShowAsync
 * opens it as a popup. Awaiting ShowAsync gives the caller the dialog result, which it can use to
 * decide what to do next.
 */
using System.Threading.Tasks;
using System.Windows;
using RentaZo.Utils.Gui;
using ModernWpf.Controls;
using RentaZo.Controls;
using System.Reflection;

namespace RentaZo.ClientBackup.Wizard.Dialogs
{
    internal partial class RentaZoIsRunningDialog : ModernWpf.Controls.ContentDialog
    {
        internal static readonly DependencyProperty IsRestoreProperty =
            DependencyProperty.Register("IsRestore", typeof(bool), typeof(RentaZoIsRunningDialog), new PropertyMetadata(false));

        internal bool IsRestore
        {
            get { return (bool)GetValue(IsRestoreProperty); }
            set { SetValue(IsRestoreProperty, value); }
        }

        public RentaZoIsRunningDialog()
        {
            InitializeComponent();
            if (!WPFDesignHelper.IsDesigning())
                ControlLocalizer.Instance.SetAllWPFTexts(Assembly.GetExecutingAssembly(), this);
        }

        /// <summary>
        /// Returns the base dialog's result task, so an awaiting caller learns which button closed
        /// the dialog.
        /// </summary>
        public Task<ContentDialogResult> ShowAsync()
        {
            return ShowAsync(ModernWpf.Controls.ContentDialogPlacement.Popup);
        }
    }
}
