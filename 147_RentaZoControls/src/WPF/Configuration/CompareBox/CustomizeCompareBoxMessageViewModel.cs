/*
 * View model behind the customize compare box prompt. It starts with the popup open and offers two
 * commands. Each command stores a notification preference in the layout settings singleton, saves
 * it and closes the popup. Choosing the view also opens the customization window as a modal
 * dialog, owned by the current thread's parent form.
 */
using System.Windows;
using RentaZo.Controls.Application;
using RentaZo.Controls.Application.UserSettings;
using RentaZo.Controls.WPF.Configuration.CompareBox;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using RentaZo.TranslationMemory.Common;

namespace RentaZo.Controls.WPF.Configuration.CompareBox
{
    public class CustomizeCompareBoxMessageViewModel
            : ViewModelBase
    {
        private Window customizationWindow;
        /// <summary>
        /// Starts as true, so the prompt is open as soon as the view model is created.
        /// </summary>
        private bool isPopupOpened = true;

        public CustomizeCompareBoxMessageViewModel(Window customizationWindow)
        {
            this.customizationWindow = customizationWindow;

            ChooseViewCommand = new RelayCommand(executeChooseViewCommand, canChooseViewCommandExecute);
            RemindMeLaterCommand = new RelayCommand(executeRemindMeLaterCommand, canRemindMeLaterCommandExecute);
        }

        public RelayCommand ChooseViewCommand { get; private set; }
        public RelayCommand RemindMeLaterCommand { get; private set; }

        public bool IsPopupOpened
        {
            get
            {
                return isPopupOpened;
            }
            set
            {
                Set(() => IsPopupOpened, ref isPopupOpened, value);
            }
        }

        private bool canChooseViewCommandExecute()
        {
            return true;
        }

        private void executeChooseViewCommand()
        {
            // Stores false in the notification preferences and saves it before the modal dialog
            // blocks, so the choice is persisted however the dialog ends.
            MQLayoutSettings.Instance.CompareBoxLayoutSettingsSchemeAware.CustomizeCompareBoxMessagePreferences = new CompareBoxLayoutSettings.NotificationPreferences(false);
            MQLayoutSettings.Instance.Save();

            // The popup is closed before the dialog opens, so the two are not shown together.
            IsPopupOpened = false;

            WpfWindowHelper.ShowDialog(customizationWindow, ThreadParentFormHelper.CurrentThreadsParentForm.AsForm());
        }

        private bool canRemindMeLaterCommandExecute()
        {
            return true;
        }

        private void executeRemindMeLaterCommand()
        {
            // Stores true in the notification preferences instead, but the popup closes the same
            // way as in ChooseView.
            MQLayoutSettings.Instance.CompareBoxLayoutSettingsSchemeAware.CustomizeCompareBoxMessagePreferences = new CompareBoxLayoutSettings.NotificationPreferences(true);
            MQLayoutSettings.Instance.Save();

            IsPopupOpened = false;
        }
    }
}
