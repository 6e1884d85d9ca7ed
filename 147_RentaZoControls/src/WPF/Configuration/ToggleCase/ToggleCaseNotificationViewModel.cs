/*
 * Backs the toggle case notification with two commands that differ only in the value they store
 * for ShowSuggestionsForToggleCase. Each command turns the notification off in the shared
 * UserApplicationData instance, saves that data, closes the popup and sets IsHandled. The popup
 * flag starts as true, so the popup is open from creation.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using RentaZo.Controls.Application.UserSettings;

namespace RentaZo.Controls.WPF.Configuration.ToggleCase
{
    public class ToggleCaseNotificationViewModel : ViewModelBase
    {
        private bool isPopupOpened = true;

        public ToggleCaseNotificationViewModel()
        {
            DontHideCommand = new RelayCommand(executeDontHideCommand, canDontHideCommandExecute);
            HideCommand = new RelayCommand(executeHideCommand, canHideCommandExecute);
        }

        public RelayCommand DontHideCommand { get; private set; }

        public RelayCommand HideCommand { get; private set; }

        /// <summary>
        /// Becomes true only through one of the two commands, and nothing here resets it.
        /// </summary>
        public bool IsHandled { get; private set; }

        public bool IsPopupOpened
        {
            get => isPopupOpened;
            set
            {
                // Set raises PropertyChanged only when the new value differs, so closing an
                // already closed popup raises nothing.
                Set(() => IsPopupOpened, ref isPopupOpened, value);
            }
        }

        private bool canDontHideCommandExecute()
        {
            return true;
        }

        private void executeDontHideCommand()
        {
            UserApplicationData.Instance.ShowSuggestionsForToggleCase = true;
            UserApplicationData.Instance.ShowToggleCaseNotification = false;
            // Both flags are set before saving so that the saved data holds the user's choice; the
            // popup closes only after the save returns.
            UserApplicationData.Instance.saveUserAppData();
            IsPopupOpened = false;
            IsHandled = true;
        }

        private bool canHideCommandExecute()
        {
            return true;
        }

        private void executeHideCommand()
        {
            UserApplicationData.Instance.ShowSuggestionsForToggleCase = false;
            UserApplicationData.Instance.ShowToggleCaseNotification = false;
            UserApplicationData.Instance.saveUserAppData();
            IsPopupOpened = false;
            IsHandled = true;
        }
    }
}
