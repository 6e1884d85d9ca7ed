/*
 * Edits one custom library regex. The constructor copies the item's fields into bindable
 * properties, and Save writes them back onto the same RegexLibraryItem instance before passing it
 * to the library. Save makes a plain edit keyed by the original name unless a rename collides with
 * another entry; in that case it overwrites that entry and then removes the original name. A
 * successful save broadcasts a RegexLibraryItemEditMessage with the old and new names and closes
 * EditRegexDialog, which must already be assigned.
 */
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using RentaZo.CommonControls.RegexAssistant.Models;
using RentaZo.Controls.WPF.Common;
using System.Linq;

namespace RentaZo.CommonControls.RegexAssistant
{
    public class EditRegexDialogViewModel : ViewModelBase
    {
        private readonly RegexLibrary regexLibrary;
        private readonly RegexLibraryItem regexLibraryItem;
        /// <summary>
        /// Kept apart from name, which follows the user's typing, because Save needs it to detect a
        /// rename and to address the stored entry.
        /// </summary>
        private readonly string originalName;
        private bool showReplaceField;
        private string name;
        private string labels;
        private string description;
        private string findRegex;
        private string replaceRegex;

        public EditRegexDialogViewModel(RegexLibrary regexLibrary, RegexLibraryItem regexLibraryItem)
        {
            this.regexLibrary = regexLibrary;
            this.regexLibraryItem = regexLibraryItem;
            originalName = regexLibraryItem.Name;
            showReplaceField = !string.IsNullOrEmpty(regexLibraryItem.ReplaceRegex);
            name = regexLibraryItem.Name;
            findRegex = regexLibraryItem.FindRegex;
            replaceRegex = regexLibraryItem.ReplaceRegex;
            description = regexLibraryItem.Description;
            // With a null or empty label list, labels stays null instead of being converted.
            if (regexLibraryItem.Labels?.Count > 0)
            {
                labels = RegexLibraryItemLabelHelper.GetStringFromRegexLibraryItemLabels(regexLibraryItem.Labels);
            }
            SaveCommand = new RelayCommand(Save);
        }

        public EditRegexDialog EditRegexDialog { get; set; }

        public RelayCommand SaveCommand { get; }

        public RegexLibraryItem RegexLibraryItem => regexLibraryItem;

        public bool ShowReplaceField
        {
            get => showReplaceField;
            set => Set(ref showReplaceField, value);
        }

        public string Name
        {
            get => name;
            set
            {
                if (Set(ref name, value))
                {
                    // IsValidName is computed from Name, so bindings refresh only because this
                    // notification is raised here.
                    RaisePropertyChanged(nameof(IsValidName));
                }
            }
        }

        public string Labels
        {
            get => labels;
            set => Set(ref labels, value);
        }

        public string Description
        {
            get => description;
            set => Set(ref description, value);
        }

        public string FindRegex
        {
            get => findRegex;
            set
            {
                if (Set(ref findRegex, value))
                {
                    RaisePropertyChanged(nameof(IsValidFindRegex));
                }
            }
        }

        public string ReplaceRegex
        {
            get => replaceRegex;
            set => Set(ref replaceRegex, value);
        }

        public bool IsValidName => !string.IsNullOrWhiteSpace(Name);

        /// <summary>
        /// Recomputed on every read by passing FindRegex to RegexAssistantHelper.
        /// </summary>
        public bool IsValidFindRegex => RegexAssistantHelper.IsValidRegexExpression(FindRegex);

        private void Save()
        {
            var editedLabels = RegexLibraryItemLabelHelper.GetRegexLibraryItemLabelsFromString(labels);
            // Ordinal comparison: changing only the case, as from "Dates" to "dates", counts as a
            // rename and is then checked for a conflict.
            if (Name != originalName)
            {
                var items = regexLibrary.CustomLibraryItemsSortedByName;
                if (items != null && items.Any(x => x.Name == Name))
                {
                    var conflictDialog = new RegexNameConflictDialog();
                    var result = conflictDialog.ShowDialog();
                    if (result == true)
                    {
                        RegexLibraryItem.Name = Name;
                        RegexLibraryItem.FindRegex = FindRegex;
                        RegexLibraryItem.ReplaceRegex = ReplaceRegex;
                        RegexLibraryItem.Description = Description;
                        RegexLibraryItem.Labels = editedLabels;
                        regexLibrary.OverwriteRegexInCustomLibrary(RegexLibraryItem);
                        // The entry under the original name is removed only after the overwrite
                        // call, so it is not dropped before its replacement has been handed to the
                        // library.
                        regexLibrary.RemoveRegexFromCustomLibrary(originalName);
                    }
                    else
                    {
                        // Declining the prompt returns before any field is written back, so the
                        // item and the library stay unchanged and the dialog stays open.
                        return;
                    }
                }
                else
                {
                    RegexLibraryItem.Name = Name;
                    RegexLibraryItem.FindRegex = FindRegex;
                    RegexLibraryItem.ReplaceRegex = ReplaceRegex;
                    RegexLibraryItem.Description = Description;
                    RegexLibraryItem.Labels = editedLabels;
                    // Even after a rename without a conflict, the edit is keyed by the original
                    // name, because the stored entry is still filed under it.
                    regexLibrary.EditRegexInCustomLibrary(originalName, RegexLibraryItem);
                }
            }
            else
            {
                RegexLibraryItem.Name = Name;
                RegexLibraryItem.FindRegex = FindRegex;
                RegexLibraryItem.ReplaceRegex = ReplaceRegex;
                RegexLibraryItem.Description = Description;
                RegexLibraryItem.Labels = editedLabels;
                regexLibrary.EditRegexInCustomLibrary(originalName, RegexLibraryItem);
            }
            // Reached only on the saving paths; the two names are equal when nothing was renamed.
            Messenger.Default.Send(new RegexLibraryItemEditMessage(originalName, Name));
            EditRegexDialog.DialogResult = true;
            EditRegexDialog.Close();
        }
    }
}
