/*
 * Groups the general settings and dictation commands view models for the settings page and exposes
 * both read-only, exactly as given to the constructor.
 */
using GalaSoft.MvvmLight;

namespace RentaZo.Controls.Dictation.Ui
{
    public class SettingsPageViewModel : ViewModelBase
    {
        private GeneralSettingsViewModel generalSettingsViewModel;
        private DictationCommandsViewModel dictationCommandsViewModel;
        public SettingsPageViewModel(GeneralSettingsViewModel generalSettingsViewModel, DictationCommandsViewModel dictationCommandsViewModel)
        {
            this.generalSettingsViewModel = generalSettingsViewModel;
            this.dictationCommandsViewModel = dictationCommandsViewModel;
        }
        public GeneralSettingsViewModel GeneralSettingsViewModel
        {
            get => generalSettingsViewModel;
        }
        public DictationCommandsViewModel DictationCommandsViewModel
        {
            get => dictationCommandsViewModel;
        }

        /// <summary>
        /// Cleanup reaches only the general settings view model, which deregisters its status
        /// observer; the dictation commands view model is left untouched.
        /// </summary>
        internal void CleanUp()
        {
            generalSettingsViewModel.CleanUp();
        }
    }
}
