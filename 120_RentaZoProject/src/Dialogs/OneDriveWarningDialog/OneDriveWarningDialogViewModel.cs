/*
 * View model for the warning dialog, holding a don't-show checkbox flag and two always-enabled
 * commands. The got-it command only raises an event; closing the dialog and calling
 * SaveDontShowState are left to the subscriber. The help command launches an external article.
 */
using GalaSoft.MvvmLight.Command;
using RentaZo.Common;
using System.Windows;
using System.Diagnostics;
using RentaZo.Controls.Application.UserSettings;
using RentaZo.Controls.WPF.Common;

namespace RentaZo.Project.Dialogs.OneDriveWarningDialog
{
    public class OneDriveWarningDialogViewModel : ViewModelBase
    {
        public RelayCommand ViewHelpArticleCommand { get; private set; }
        public RelayCommand GotItButtonPressedCommand { get; private set; }
        /// <summary>
        /// Raised without arguments; with no subscriber, the null-conditional invoke does nothing.
        /// </summary>
        public event GotItButtonPressedDelegate GotItButtonPressed;
        public delegate void GotItButtonPressedDelegate();

        private bool isDontShowChecked;
        public bool DontShowChecked
        {
            get { return this.isDontShowChecked; }
            // The name string must match the property name for bindings to refresh.
            set { Set<bool>(ref this.isDontShowChecked, value, "DontShowChecked"); }
        }

        public OneDriveWarningDialogViewModel()
        {
            ViewHelpArticleCommand = new RelayCommand(ViewHelpArticleHandler, () => true);
            GotItButtonPressedCommand = new RelayCommand(ExecuteGotItButtonPressedCommand, () => true);
        }

        private void ExecuteGotItButtonPressedCommand()
        {
            GotItButtonPressed?.Invoke();
        }

        internal void SaveDontShowState()
        {
            // The flag is stored inverted: a checked box (true) saves ShowOneDriveWarningPopup as
            // false, and an unchecked box saves true.
            UserApplicationData.Instance.ShowOneDriveWarningPopup = !DontShowChecked;
            // Nothing reaches persistent settings until this call.
            UserApplicationData.Instance.saveUserAppData();
        }

        private void ViewHelpArticleHandler() {
            // Hands the article to the operating system instead of showing it in the dialog.
            Process.Start(@"https://docs.example/helpcenter/desktop-app/Projects/move-projects-to-a-new-location.htm");
        }
    }
}
