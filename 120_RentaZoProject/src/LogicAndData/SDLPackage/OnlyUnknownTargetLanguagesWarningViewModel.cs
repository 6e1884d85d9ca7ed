/*
 * View model for the unknown-target-languages warning. It exposes the code list with a period
 * appended, a command that opens the supported-languages help page, and an OK command that only
 * raises OkButtonPressed so the view can close. Both commands can always execute.
 */
using System.Diagnostics;
using GalaSoft.MvvmLight.Command;
using RentaZo.Controls.WPF.Common;

namespace RentaZo.Project.LogicAndData.SDLPackage
{
    public class OnlyUnknownTargetLanguagesWarningViewModel : ViewModelBase
    {
        public delegate void OkButtonPressedDelegate();

        public RelayCommand SuppoertedLanguagesCommand { get; private set; }

        public RelayCommand OkButtonPressedCommand { get; private set; }

        public string LanguageCodeList { get; }

        public event OkButtonPressedDelegate OkButtonPressed;

        public OnlyUnknownTargetLanguagesWarningViewModel(string languageCodeList)
        {
            SuppoertedLanguagesCommand = new RelayCommand(this.suppoertedLanguagesHandler, () => true);

            OkButtonPressedCommand = new RelayCommand(this.executeOkButtonPressedCommand, () => true);

            // For example, the input "ab, cd" is shown as "ab, cd.".
            LanguageCodeList = $"{languageCodeList}.";
        }

        void suppoertedLanguagesHandler()
        {
            Process.Start("https://docs.vendor.example/current/en/Things/things-supported-languages.html");
        }

        void executeOkButtonPressedCommand()
        {
            // If no handler is attached, nothing happens and the window stays open.
            this.OkButtonPressed?.Invoke();
        }
    }
}
