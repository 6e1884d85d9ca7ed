/*
 * Collects a name, labels and description for a given find/replace regex pair and saves it to the
 * custom regex library. The constructor captures the library and both patterns, and
 * AddToLibraryCommand runs AddToLibrary, which builds a RegexLibraryItem from the bound fields.
 * AddToRegexLibraryDialog must be assigned before the command runs, because AddToLibrary closes
 * the window through it.
 */
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using RentaZo.CommonControls.RegexAssistant.Models;
using RentaZo.Controls.WPF.Common;
using System.Linq;

namespace RentaZo.CommonControls.RegexAssistant
{
    public class AddToRegexLibraryDialogViewModel : ViewModelBase
    {
        private readonly RegexLibrary regexLibrary;
        private readonly string findRegex;
        private readonly string replaceRegex;
        private string name;
        private string labels;
        private string description;

        public AddToRegexLibraryDialogViewModel(RegexLibrary regexLibrary, string findRegex, string replaceRegex)
        {
            this.regexLibrary = regexLibrary;
            this.findRegex = findRegex;
            this.replaceRegex = replaceRegex;
            AddToLibraryCommand = new RelayCommand(AddToLibrary);
        }

        public AddToRegexLibraryDialog AddToRegexLibraryDialog { get; set; }

        public RelayCommand AddToLibraryCommand { get; }

        public string Name
        {
            get => name;
            set
            {
                // IsAddEnabled is computed from Name, so its notification is raised only when Set
                // reports that Name actually changed.
                if (Set(ref name, value))
                {
                    RaisePropertyChanged(nameof(IsAddEnabled));
                }
            }
        }

        /// <summary>
        /// A blank or whitespace-only name disables adding; for example "  " gives false.
        /// </summary>
        public bool IsAddEnabled => !string.IsNullOrWhiteSpace(Name);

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

        private void AddToLibrary()
        {
            var addedLabels = RegexLibraryItemLabelHelper.GetRegexLibraryItemLabelsFromString(labels);
            var items = regexLibrary.CustomLibraryItemsSortedByName;
            // Names are compared with case-sensitive ordinal equality, so "Dates" and "dates" do
            // not conflict, and a null list counts as no conflict.
            if (items != null && items.Any(x => x.Name == Name))
            {
                var conflictDialog = new RegexNameConflictDialog();
                var result = conflictDialog.ShowDialog();
                if (result == true)
                {
                    regexLibrary.OverwriteRegexInCustomLibrary(new RegexLibraryItem(Name, findRegex, replaceRegex, addedLabels, Description));
                }
                else
                {
                    // Declining or dismissing the conflict prompt leaves the library untouched and
                    // this dialog open, so the user can pick another name.
                    return;
                }
            }
            else
            {
                regexLibrary.AddRegexToCustomLibrary(new RegexLibraryItem(Name, findRegex, replaceRegex, addedLabels, Description), true);
            }
            AddToRegexLibraryDialog.DialogResult = true;
            AddToRegexLibraryDialog.Close();
        }
    }
}
