/*
 * Shows a WPF dialog saying a file already exists and offering Yes, Yes to all, No and No to all.
 * The view model exposes one RelayCommand per button; running a command raises the matching event,
 * and the view handles it by storing the choice in the view model's Result and closing the window.
 * The caller reads Result once the window has closed. ShowForAll holds the flag passed to the view
 * model's constructor.
 */
using GalaSoft.MvvmLight.Command;
using RentaZo.Common;
using RentaZo.Controls;
using RentaZo.Controls.WPF.Common;
using System.Reflection;
using System.Windows;
using System.Windows.Input;

namespace RentaZo.Project.TranslationDocImportExport
{
    public partial class CustomConfirmSaveAsDialogView : Window
    {
        /// <summary>
        /// The view subscribes to the view model's events before binding, so every command it
        /// raises reaches a handler that closes this window.
        /// </summary>
        public CustomConfirmSaveAsDialogView(CustomConfirmSaveAsDialogViewModel viewModel)
        {
            InitializeComponent();

            viewModel.YesButtonPressed += this.onYesButtonPressed;
            viewModel.YesToAllButtonPressed += this.onYesToAllButtonPressed;
            viewModel.NoButtonPressed += this.onNoButtonPressed;
            viewModel.NoToAllButtonPressed += this.onNoToAllButtonPressed;

            this.DataContext = viewModel;

            // The message is set before the design-time check, so it also appears in the designer;
            // only localization of the other texts is skipped there.
            RentaZo.Controls.WPF.Common.InlinesLocalization.InlinesLocalizationHelper.SetMarkedText(SaveAsInformationMessageTextBlock.Inlines, viewModel.SaveAsInformationMessage); 

            if (WPFDesignHelper.IsDesigning())
                return;

            ControlLocalizer.Instance.SetAllWPFTexts(Assembly.GetExecutingAssembly(), this);
        }

        /// <summary>
        /// Each handler writes its choice into the bound view model before closing, so Result is
        /// final by the time the window is gone.
        /// </summary>
        private void onNoToAllButtonPressed()
        {
            (this.DataContext as CustomConfirmSaveAsDialogViewModel).Result = CustomSaveAsDialogResult.NoToAll;
            this.Close();
        }

        private void onNoButtonPressed()
        {
            (this.DataContext as CustomConfirmSaveAsDialogViewModel).Result = CustomSaveAsDialogResult.No;
            this.Close();
        }

        private void onYesToAllButtonPressed()
        {
            (this.DataContext as CustomConfirmSaveAsDialogViewModel).Result = CustomSaveAsDialogResult.YesToAll;
            this.Close();
        }

        private void onYesButtonPressed()
        {
            (this.DataContext as CustomConfirmSaveAsDialogViewModel).Result = CustomSaveAsDialogResult.Yes;
            this.Close();
        }



        /// <summary>
        /// Lets the user drag the window by pressing the left button on it.
        /// </summary>
        private void onMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }
    }

    public class CustomConfirmSaveAsDialogViewModel : ViewModelBase
    {
        public delegate void YesToAllButtonPressedDelegate();
        public delegate void YesButtonPressedDelegate();
        public delegate void NoToAllButtonPressedDelegate();
        public delegate void NoButtonPressedDelegate();

        public string SaveAsInformationMessage { get; private set; }
        public CustomSaveAsDialogResult Result { get; set; }
        public bool ShowForAll { get; set; }
        
        

        /// <summary>
        /// For a file named report.docx the message becomes the quoted name, a space, then the
        /// localized already-exists text.
        /// </summary>
        public CustomConfirmSaveAsDialogViewModel(string fileName, bool showForAll)
        {
            string alreadyExistsPartOfMessage = RentaZoResourceManager.Instance.GetString("Export.ChosePath.BatchExportDocWindow.CustomConfirmSaveAsDialog.AlreadyExists");

            this.SaveAsInformationMessage = "\"" + fileName + "\" " + alreadyExistsPartOfMessage;
            this.ShowForAll = showForAll;
                       

            // Every command can always execute; the buttons are never disabled by their commands.
            YesToAllButtonPressedCommand = new RelayCommand(executeYesToAllButtonPressedCommand, () => { return true; });
            YesButtonPressedCommand = new RelayCommand(executeYesButtonPressedCommand, () => { return true; });
            NoToAllButtonPressedCommand = new RelayCommand(executeNoToAllButtonPressedCommand, () => { return true; });
            NoButtonPressedCommand = new RelayCommand(executeNoButtonPressedCommand, () => { return true; });
        }

        public RelayCommand YesToAllButtonPressedCommand { get; private set; }
        public event YesToAllButtonPressedDelegate YesToAllButtonPressed;
        private void executeYesToAllButtonPressedCommand()
        {
            // With no subscriber the command does nothing and Result keeps its previous value.
            YesToAllButtonPressed?.Invoke();
        }

        public RelayCommand YesButtonPressedCommand { get; private set; }
        public event YesButtonPressedDelegate YesButtonPressed;
        private void executeYesButtonPressedCommand()
        {
            YesButtonPressed?.Invoke();
        }
       
        public RelayCommand NoToAllButtonPressedCommand { get; private set; }
        public event NoToAllButtonPressedDelegate NoToAllButtonPressed;
        private void executeNoToAllButtonPressedCommand()
        {
            NoToAllButtonPressed?.Invoke();
        }

        public RelayCommand NoButtonPressedCommand { get; private set; }
        public event NoButtonPressedDelegate NoButtonPressed;
        private void executeNoButtonPressedCommand()
        {
            NoButtonPressed?.Invoke();
        }

    }
}
