/*
 * Builds the selectable list of regex library entries offered for import, sorted by name. Each
 * entry gets the labels typed into Labels first, then its own labels unless RemoveLabels is set.
 * Toggling RemoveLabels rebuilds the list at once. Edits to Labels go through a debouncer whose
 * Idled callback rebuilds it on the dialog's dispatcher. A rebuild keeps each row's selection by
 * position. Import closes the dialog with a true result, and the caller then reads
 * GetItemsForImport.
 */
using System.ComponentModel;
using GalaSoft.MvvmLight.Command;
using RentaZo.Common;
using RentaZo.CommonControls.RegexAssistant.Models;
using RentaZo.Controls.WPF.Common;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RentaZo.CommonControls.RegexAssistant
{
    public class ImportRegexDialogViewModel : ViewModelBase
    {
        private readonly RegexLibrary regexLibrary;
        private readonly Debouncer debouncer;

        private List<RegexLibrarySelectableUIItem> items;
        private bool removeLabels;
        private string labels;
        private int selectedCount;

        public ImportRegexDialogViewModel(RegexLibrary regexLibrary)
        {
            this.regexLibrary = regexLibrary;
            // Items is still null at this point, so CreateUIItems marks every entry selected, and
            // the button count starts at the full count.
            Items = CreateUIItems();
            SetImportButtonContent(Items.Count);
            this.ImportCommand = new RelayCommand(this.Import);
            // Labels edits are reported to the debouncer through OnEvent. The list is rebuilt only
            // when the debouncer raises Idled, not on every keystroke.
            this.debouncer = new Debouncer(500);
            this.debouncer.Idled += Debouncer_Idled;
        }

        public ImportRegexDialog ImportRegexDialog { get; set; }

        public List<RegexLibrarySelectableUIItem> Items
        {
            get => items;
            set => Set(ref items, value);
        }

        public bool RemoveLabels
        {
            get => removeLabels;
            set
            {
                Set(ref removeLabels, value);
                UpdateLabels();
            }
        }

        public string Labels
        {
            get => labels;
            set
            {
                Set(ref labels, value);
                this.debouncer.OnEvent();
            }
        }

        public int SelectedCount
        {
            get => selectedCount;
            set
            {
                Set(ref selectedCount, value);
                // Each new count refreshes both the button text and whether the button is enabled.
                SetImportButtonContent(value);
            }
        }

        public string ImportButtonContent { get; set; }

        public void SetImportButtonContent(int n)
        {
            this.ImportButtonContent =
                string.Format(Common.RentaZoResourceManager.Instance.GetString("ImportRegexDialogViewModel.ImportButton.Text"), n);
            // A count of zero disables import. Otherwise n fills the resource format string, so 3
            // selected entries give enabled text containing 3.
            IsImportButtonEnabled = n > 0 ? true : false;
            // ImportButtonContent and IsImportButtonEnabled are plain auto-properties, so their
            // change notifications must be raised by hand here.
            RaisePropertyChanged(nameof(ImportButtonContent));
            RaisePropertyChanged(nameof(IsImportButtonEnabled));
        }

        public bool IsImportButtonEnabled { get; set; }

        public RelayCommand ImportCommand { get; }

        private void Debouncer_Idled()
        {
           
            // The rebuild replaces a bound property, so it runs through the dialog's Dispatcher.
            // With no dialog attached, the null-conditional skips the rebuild entirely.
            this.ImportRegexDialog?.Dispatcher.Invoke(() =>
            {
                UpdateLabels();
            });
        }

        private void UpdateLabels()
        {
            Items = CreateUIItems();
        }

        private List<RegexLibrarySelectableUIItem> CreateUIItems()
        {
            var result = new List<RegexLibrarySelectableUIItem>();
            var sortedRegexLibraryItems = this.regexLibrary.Items.OrderBy(x => x.Name).ToList();
            // The loop indexes the name-sorted copy. Selection is carried over by position i,
            // which depends on every rebuild producing the same order.
            for (var i = 0; i < this.regexLibrary.Items.Count; i++)
            {
                var regexLibraryItem = sortedRegexLibraryItems[i];
                var item = new RegexLibraryUIItem
                {
                    Name = regexLibraryItem.Name,
                    FindValue = regexLibraryItem.FindRegex,
                    ReplaceValue = regexLibraryItem.ReplaceRegex,
                    Description = regexLibraryItem.Description,
                    IsCustomRegex = true
                };
                var labels = new List<RegexLibraryItemLabel>();
                // User-typed labels come first and the entry's own labels follow. Each group is
                // ordered by Value on its own.
                if (!string.IsNullOrEmpty(Labels))
                {
                    labels.AddRange(RegexLibraryItemLabelHelper.GetRegexLibraryItemLabelsFromString(Labels).OrderBy(x => x.Value));
                }

                if (!RemoveLabels)
                {
                    labels.AddRange(regexLibraryItem.Labels.OrderBy(x => x.Value));
                }

                item.AddLabels(labels);

                // On the first build Items is null, so the entry is selected. Later builds copy
                // the state of the previous row at the same index.
                var resultItem = new RegexLibrarySelectableUIItem
                {
                    Item = item,
                    IsSelected = Items == null || Items[i].IsSelected
                };
                result.Add(resultItem);
            }

            return result;
        }

        public List<RegexLibraryItem> GetItemsForImport()
        {
            // Only selected rows are exported. Each becomes a new RegexLibraryItem carrying the
            // labels combined during the last rebuild.
            return Items.Where(x => x.IsSelected)
                .Select(x => new RegexLibraryItem(x.Item.Name, x.Item.FindValue, x.Item.ReplaceValue,
                    x.Item.Labels, x.Item.Description)).ToList();
        }

        private void Import()
        {
            // Import depends on ImportRegexDialog having been assigned. It reports success to
            // ShowDialog's caller before closing.
            this.ImportRegexDialog.DialogResult = true;
            this.ImportRegexDialog.Close();
        }
    }
}
