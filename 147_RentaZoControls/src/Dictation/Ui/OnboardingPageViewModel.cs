/*
 * View model for the onboarding page. Its continue command raises the Continue event for whoever
 * hosts the page, and its learn-more command opens the Addresses.LearnMoreAboutHeyRentazo link.
 * Both commands can always execute.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using System.Diagnostics;

namespace RentaZo.Controls.Dictation.Ui
{
    public class OnboardingPageViewModel : ViewModelBase
    {
        public delegate void ContinueDelegate();
        public event ContinueDelegate Continue;
        public OnboardingPageViewModel()
        {
            ContinueCommand = new RelayCommand(executeContinueCommand, canContinueCommandExecute);
            LearnMoreCommand = new RelayCommand(executeLearnMoreCommand, canLearnMoreCommandExecute);
        }
        public RelayCommand ContinueCommand { get; private set; }
        public RelayCommand LearnMoreCommand { get; private set; }
        private bool canContinueCommandExecute()
        {
            return true;
        }
        private void executeContinueCommand()
        {
            // With no subscriber attached, the command does nothing.
            Continue?.Invoke();
        }
        private bool canLearnMoreCommandExecute()
        {
            return true;
        }
        private void executeLearnMoreCommand()
        {
            Process.Start(Addresses.LearnMoreAboutHeyRentazo);
        }
    }
}
