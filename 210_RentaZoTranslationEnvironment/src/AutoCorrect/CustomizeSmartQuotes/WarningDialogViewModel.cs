/*
 * Backs a confirmation dialog for custom smart quotes. The dialog kind picks the localized title,
 * messages and button text, and confirming runs Action through ActionCommand. For Restore and
 * Remove, Action deletes the custom entry for the given language code from the shared library; for
 * Discard, it only closes the dialog. Whoever shows the dialog must set WarningDialog before the
 * command can run, because Action reports a true result on it and closes it.
 */
using System;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using RentaZo.Common;
using RentaZo.TranslationEnvironment.AutoCorrect.CustomizeSmartQuotes.Models;

namespace RentaZo.TranslationEnvironment.AutoCorrect.CustomizeSmartQuotes
{
    public class WarningDialogViewModel : ViewModelBase
    {
        private readonly SmartQuoteLibrary smartQuoteLibrary;
        private readonly DialogType dialogType;
        private readonly string langCode;
        public WarningDialog WarningDialog { get; set; }
        /// <summary>
        /// The library object is shared with the caller, so a removal made here shows up wherever
        /// that same instance is used. langCode is read only by Action, and only for Restore and
        /// Remove.
        /// </summary>
        public WarningDialogViewModel(SmartQuoteLibrary smartQuoteLibrary, DialogType dialogType, string langCode = default)
        {
            this.smartQuoteLibrary = smartQuoteLibrary;
            this.dialogType = dialogType;
            this.langCode = langCode;
            // The command has no can-execute delegate, so it can always run.
            ActionCommand = new RelayCommand(Action);

            // An enum value outside the three cases leaves all four texts null.
            switch (dialogType)
            {
                case DialogType.Restore:
                    Title = RentaZoResourceManager.Instance.GetTrickyString("CustomizeSmartQuotesDialog.WarningDialog.RestoreSmartQuote.Title");
                    MessageUpper = RentaZoResourceManager.Instance.GetTrickyString("CustomizeSmartQuotesDialog.WarningDialog.RestoreSmartQuote.MessageUpper");
                    MessageLower = RentaZoResourceManager.Instance.GetTrickyString("CustomizeSmartQuotesDialog.WarningDialog.RestoreSmartQuote.MessageLower");
                    ButtonOkText = RentaZoResourceManager.Instance.GetTrickyString("CustomizeSmartQuotesDialog.WarningDialog.RestoreSmartQuote.ButtonOkText");
                    break;
                case DialogType.Remove:
                    Title = RentaZoResourceManager.Instance.GetTrickyString("CustomizeSmartQuotesDialog.WarningDialog.RemoveSmartQuote.Title");
                    MessageUpper = RentaZoResourceManager.Instance.GetTrickyString("CustomizeSmartQuotesDialog.WarningDialog.RemoveSmartQuote.MessageUpper");
                    MessageLower = RentaZoResourceManager.Instance.GetTrickyString("CustomizeSmartQuotesDialog.WarningDialog.RemoveSmartQuote.MessageLower");
                    ButtonOkText = RentaZoResourceManager.Instance.GetTrickyString("CustomizeSmartQuotesDialog.WarningDialog.RemoveSmartQuote.ButtonOkText");
                    break;
                case DialogType.Discard:
                    Title = RentaZoResourceManager.Instance.GetTrickyString("CustomizeSmartQuotesDialog.WarningDialog.Discard.Title");
                    MessageUpper = RentaZoResourceManager.Instance.GetTrickyString("CustomizeSmartQuotesDialog.WarningDialog.Discard.MessageUpper");
                    MessageLower = "";
                    ButtonOkText = RentaZoResourceManager.Instance.GetTrickyString("CustomizeSmartQuotesDialog.WarningDialog.Discard.ButtonOkText");
                    break;
            }
        }
        public RelayCommand ActionCommand { get; }
        /// <summary>
        /// Removal changes only the in-memory library; nothing here calls Save.
        /// </summary>
        public void Action()
        {
            if (dialogType != DialogType.Discard)
            {
                smartQuoteLibrary.RemoveSmartQuoteFromCustomLibrary(langCode);
            }
            // If WarningDialog is null, this line throws after the removal above has already taken
            // effect.
            WarningDialog.DialogResult = true;
            WarningDialog.Close();
        }
        /// <summary>
        /// Set raises PropertyChanged only when the value actually changes, so the texts assigned
        /// in the constructor reach the bound view.
        /// </summary>
        public string ButtonOkText { get => buttonOkText; set => Set(() => ButtonOkText, ref buttonOkText, value); }
        public string Title { get => title; set => Set(() => Title, ref title, value); }
        public string MessageUpper { get => messageUpper; set => Set(() => MessageUpper, ref messageUpper, value); }
        public string MessageLower { get => messageLower; set => Set(() => MessageLower, ref messageLower, value); }
        private string buttonOkText;
        private string title;
        private string messageUpper;
        private string messageLower;
    }
}
