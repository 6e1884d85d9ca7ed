/*
 * View model for picking machine-translation plugins before pre-translation. The constructor
 * formats the scope's character count into a localized caption, copies the given items into an
 * observable collection and only then builds the commands. OK and Cancel are forwarded to the
 * owning control, which closes the form; OK stays disabled until at least one item is checked. F1
 * and the help command open the same help topic, and the deselect command asks every item to clear
 * its AIQE provider.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using GalaSoft.MvvmLight.Command;
using RentaZo.Common;
using RentaZo.Controls;
using RentaZo.Controls.WPF.Common;

namespace RentaZo.Project.Dialogs.PreTranslateMTPluginSelector.Legacy
{
    public class PreTranslateMTPluginSelectorViewModel : ViewModelBase
    {
        /// <summary>
        /// The owning control is used for accept, cancel and the server-project check, and it is
        /// never null-checked.
        /// </summary>
        private PreTranslateMTPluginSelectorControl selectorControl;

        public string NoMTPluginText { get; } =
            RentaZoResourceManager.Instance.GetTrickyString("PreTranslateMTPluginSelector.NoMTService", null);

        public PreTranslateMTPluginSelectorViewModel(PreTranslateMTPluginSelectorControl selectorControl, int currentScopeCharCount, System.Collections.Generic.List<MTPluginSelectorItemViewModel> mtPluginItems)
        {
            this.selectorControl = selectorControl;

            // The count fills the {0} slot of the resource pattern: a pattern like "Characters:
            // {0}" with 1500 gives "Characters: 1500".
            CurrentScopeCharCountText = string.Format(RentaZoResourceManager.Instance.GetString("Project.PreTranslateMTPluginSelector.CurrentScopeCharCount"), currentScopeCharCount);
            // The collection is a copy, so later changes to the passed list do not show up here; a
            // null list throws.
            MTPluginItems = new ObservableCollection<MTPluginSelectorItemViewModel>(mtPluginItems);

            // The commands must come after MTPluginItems is set, because OK's can-execute check
            // reads it.
            InitializeCommands();
        }

        public string CurrentScopeCharCountText { get; }

        public ObservableCollection<MTPluginSelectorItemViewModel> MTPluginItems { get; }

        public ICommand OkCommand { get; private set; }
        public ICommand CancelCommand { get; private set; }
        public ICommand HelpCommand { get; private set; }
        public ICommand PreviewKeyDownCommand { get; private set; }
        public ICommand DeselectAIQECommand { get; private set; }

        private void InitializeCommands()
        {
            // An empty list keeps OK disabled; for example, three items with none checked give
            // false, and checking one gives true.
            OkCommand = new RelayCommand(handleOk, () => MTPluginItems.Any(item => item.IsChecked));
            CancelCommand = new RelayCommand(handleCancel);
            HelpCommand = new RelayCommand(handleHelp);
            // The generic command receives the key event arguments as its parameter.
            PreviewKeyDownCommand = new RelayCommand<System.Windows.Input.KeyEventArgs>(handlePreviewKeyDown);
            DeselectAIQECommand = new RelayCommand(handleDeselectAIQE);
        }

        private void handleOk()
        {
            selectorControl.AcceptForm();
        }

        private void handleCancel()
        {
            selectorControl.CancelForm();
        }

        private void handleHelp()
        {
            HelpHelper.ShowHelp(@"Pre-translate-and-statistics.html");
        }

        private void handlePreviewKeyDown(KeyEventArgs e)
        {
            // In server projects F1 is left unhandled, so the key keeps routing to other handlers.
            if (e.Key == Key.F1 && !selectorControl.IsServerProject)
            {
                handleHelp();
                // Marking F1 handled stops further processing of the key.
                e.Handled = true;
            }
        }

        private void handleDeselectAIQE()
        {
            foreach (var item in MTPluginItems)
            {
                item.DeselectAIQEProvider();
            }
        }
    }
}
