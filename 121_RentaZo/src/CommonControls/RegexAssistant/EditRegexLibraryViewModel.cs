/*
 * Shows the custom entries of a RegexLibrary as a filterable, selectable list and runs edit,
 * delete, import, export and label commands on them, each through a modal dialog.
 * RegexLibraryItems rebuilds fresh UI items from the library on every read.
 * FilteredRegexLibraryItems holds the rows currently shown. selectionDict remembers each item's
 * checkbox state by name, so selections survive the rebuild. After a confirmed change, the view
 * model raises change notifications and reruns the search with the stored SearchText, which
 * rebuilds the visible list from the library. Typing in the search box goes through a debouncer,
 * while clearing it searches at once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using GalaSoft.MvvmLight.Command;
using Microsoft.Extensions.DependencyInjection;
using RentaZo.CommonControls.RegexAssistant.Helpers;
using RentaZo.CommonControls.RegexAssistant.Models;
using RentaZo.CommonControls.Telemetry;
using RentaZo.Common;
using RentaZo.Common.Telemetry.AppInsights;
using RentaZo.Controls.WPF.Common;

namespace RentaZo.CommonControls.RegexAssistant
{
    public class EditRegexLibraryViewModel : ViewModelBase
    {
        /// <summary>
        /// The library every command reads and edits; changes reach storage only through its Save
        /// calls.
        /// </summary>
        private readonly RegexLibrary regexLibrary;
        /// <summary>
        /// Backing field for SelectedCount.
        /// </summary>
        private int selectedCount;

        /// <summary>
        /// Resolved from the container on every access; GetService returns null when nothing is
        /// registered, which is why callers use ?. on it.
        /// </summary>
        public static IRentazoTelemetryLogger TelemetryLogger => MSDependencyContainer.Instance.ServiceProvider.GetService<IRentazoTelemetryLogger>();

        public EditRegexLibraryViewModel(RegexLibrary regexLibrary)
        {
            this.regexLibrary = regexLibrary;
            // Must exist before FilterRegexLibraryItems runs below, because reading
            // RegexLibraryItems calls CreateUIItems, which reads this dictionary.
            selectionDict = new Dictionary<string, bool>();

            EditCommand = new RelayCommand<RegexLibraryUIItem>(item => Edit(item));
            DeleteCommand = new RelayCommand<RegexLibraryUIItem>(item => Delete(item));
            DeleteSelectedCommand = new RelayCommand(DeleteSelected);
            ImportCommand = new RelayCommand(() => Import());
            ExportCommand = new RelayCommand(() => Export());
            ManageLabelsCommand = new RelayCommand(() => ManageLabels());
            SearchTextChangedCommand = new RelayCommand<TextBox>(SearchTextChanged);
            // The debouncer field initializer has already run before the constructor body, so the
            // subscription has an instance to attach to.
            debouncer.Idled += Debouncer_Idled;
            // The dictionary is still empty here, so every item starts unselected and all items
            // are shown.
            FilterRegexLibraryItems(RegexLibraryItems);
            // This evaluates to 0 here, and the setter also builds the plural text and records
            // false for every shown name in selectionDict.
            SelectedCount = FilteredRegexLibraryItems.Count(x => x.IsSelected);
        }

        public EditRegexLibraryDialog EditRegexLibraryDialog { get; set; }

        /// <summary>
        /// Replaced with a new list on each filter rather than changed in place.
        /// </summary>
        public List<RegexLibrarySelectableUIItem> FilteredRegexLibraryItems { get; private set; }

        /// <summary>
        /// Built anew on every read, so each access returns different objects from the ones in
        /// FilteredRegexLibraryItems; a null library list gives an empty result.
        /// </summary>
        public List<RegexLibrarySelectableUIItem> RegexLibraryItems =>  
            CreateUIItems(regexLibrary.CustomLibraryItemsSortedByName ?? new List<RegexLibraryItem>());

        // Creates UI representations of regex library items, so that they can be bound in the UI.
        // Also, restore their selection state based on selectionDict.
        private List<RegexLibrarySelectableUIItem> CreateUIItems(List<RegexLibraryItem> regexLibraryItems)
        {
            List<RegexLibrarySelectableUIItem> uiItems = new List<RegexLibrarySelectableUIItem>();
            foreach (var regexLibraryItem in regexLibraryItems)
            {
                var uiItem = new RegexLibraryUIItem
                {
                    Name = regexLibraryItem.Name,
                    FindValue = regexLibraryItem.FindRegex,
                    ReplaceValue = regexLibraryItem.ReplaceRegex,
                    Description = regexLibraryItem.Description,
                    IsCustomRegex = true
                };
                // Missing labels are treated as an empty label list.
                uiItem.AddLabels(regexLibraryItem.Labels ?? new List<RegexLibraryItemLabel>(), true);

                // A name with no entry counts as unselected, and items sharing a name share one
                // entry.
                bool isSelected = selectionDict.ContainsKey(uiItem.Name) && selectionDict[uiItem.Name];
                uiItems.Add(new RegexLibrarySelectableUIItem { Item = uiItem, IsSelected = isSelected });
            }

            return uiItems;
        }

        /// <summary>
        /// Builds the whole UI list just to test it; the == true comparison turns a null result
        /// into false.
        /// </summary>
        public bool RegexLibraryHasItems => RegexLibraryItems?.Any() == true;

        public RelayCommand<RegexLibraryUIItem> EditCommand { get; }

        public RelayCommand<RegexLibraryUIItem> DeleteCommand { get; }

        public RelayCommand DeleteSelectedCommand { get; }

        public RelayCommand ImportCommand { get; }

        public RelayCommand ExportCommand { get; }

        public RelayCommand ManageLabelsCommand { get; }

        public RelayCommand<TextBox> SearchTextChangedCommand { get; }

        public string SearchText { get; private set; } = string.Empty;

        public string RegexSelectedContent { get; set; }

        public bool IsRegexSelected { get; set; }

        // Using a property of this type disables the buttons in the UI when nothing is selected
        // Also, it uses the count of selected items to render contextually correct UI text
        public int SelectedCount
        {
            get { return selectedCount; }
            set {
                // Set raises the change notification for SelectedCount itself.
                Set(ref selectedCount, value);
                SetRegexSelectedContent(value);
                // Only rows that are shown are recorded, so a selected item hidden by the search
                // keeps its last stored state.
                UpdateSelectionDictionary();
                // Items bound to IsRegexSelected become enabled only when the count is above zero.
                IsRegexSelected = value > 0;
                RaisePropertyChanged(nameof(IsRegexSelected));
            } 
        }

        // Persists the item selection state, so that it doesn't get lost when filtering items
        private void UpdateSelectionDictionary()
        {
            // Adds an entry for a name seen for the first time and overwrites the entry for a
            // known one.
            foreach(var selectableItem in FilteredRegexLibraryItems)
            {
                if (selectionDict.ContainsKey(selectableItem.Item.Name))
                {
                    selectionDict[selectableItem.Item.Name] = selectableItem.IsSelected;
                }
                else
                {
                    selectionDict.Add(selectableItem.Item.Name, selectableItem.IsSelected);
                }
            }
        }

        // If someone selects more, no need to pedantically use the singular and vice versa
        private void SetRegexSelectedContent(int n)
        {
            // The singular text is used only when exactly one item is selected; 0 and 3 both use
            // the plural text, for example formatted as the plural string with 3.
            var resourceString = n == 1 ? RentaZoResourceManager.Instance.GetString("EditRegexLibraryViewModel.SelectedRegexTextBlock.Text") : RentaZoResourceManager.Instance.GetString("EditRegexLibraryViewModel.SelectedRegexTextBlockPlural.Text");
            RegexSelectedContent = string.Format(resourceString, n);
            RaisePropertyChanged(nameof(RegexSelectedContent));
        }

        // This updates the currently displayed regex list items according to the filter from the search bar.
        // Making it "searchable" seemed more straightforward this way than actually filtering the regexLibraryItems.
        private void FilterRegexLibraryItems(List<RegexLibrarySelectableUIItem> list)
        {
            // A null list clears the display instead of failing.
            if(list == null)
            {
                list = new List<RegexLibrarySelectableUIItem>();
            }

            foreach (var item in list)
            {
                // Overwrites each item's IsSelected from selectionDict, so a name with no entry
                // becomes unselected.
                item.IsSelected = selectionDict.ContainsKey(item.Item.Name) && selectionDict[item.Item.Name];
            }

            // A new list instance, so the bound property reports a new reference.
            FilteredRegexLibraryItems = new List<RegexLibrarySelectableUIItem>(list);
            RaisePropertyChanged(nameof(FilteredRegexLibraryItems));
        }

        private void Edit(RegexLibraryUIItem item)
        {
            // Items are matched to library entries by name only.
            var selectedItem = RegexLibraryHelper.GetCustomLibraryItemByName(regexLibrary, item.Name);
            var viewModel = new EditRegexDialogViewModel(regexLibrary, selectedItem);
            var dialog = new EditRegexDialog(viewModel)
            {
                Owner = EditRegexLibraryDialog
            };
            // Only a confirmed dialog triggers a refresh; cancelling leaves the list as it was.
            if (dialog.ShowDialog() == true)
            {
                // Refresh item list
                RaisePropertyChanged(nameof(RegexLibraryItems));
                RaisePropertyChanged(nameof(RegexLibraryHasItems));
                // Refresh search results
                SearchRegexLibraryItems(SearchText);
            }
        }

        private void Delete(RegexLibraryUIItem item)
        {
            var selectedItem = RegexLibraryHelper.GetCustomLibraryItemByName(regexLibrary, item.Name);
            var viewModel = new DeleteRegexDialogViewModel(regexLibrary, selectedItem);
            // Shares the confirm-and-refresh path with DeleteSelected.
            ShowDeleteRegexDialog(viewModel);
        }

        private void ShowDeleteRegexDialog(DeleteRegexDialogViewModel viewModel)
        {
            // Owned by the library dialog, so it opens modal over it.
            var dialog = new DeleteRegexDialog(viewModel) { Owner = EditRegexLibraryDialog };
            if (dialog.ShowDialog() == true)
            {
                // Refresh item list
                RaisePropertyChanged(nameof(RegexLibraryItems)); 
                RaisePropertyChanged(nameof(RegexLibraryHasItems));
                // Refresh search results
                SearchRegexLibraryItems(SearchText);
            }
        }

        private void DeleteSelected()
        {
            // Only shown rows are considered, so a selection stored for a row hidden by the search
            // is not deleted.
            var selectedItems = FilteredRegexLibraryItems.FindAll(x => x.IsSelected).Select(x => RegexLibraryHelper.GetCustomLibraryItemByName(regexLibrary, x.Item.Name)).ToList();
            // The list form of the delete dialog view model, used for deleting several entries at
            // once.
            var viewModel = new DeleteRegexDialogViewModel(regexLibrary, selectedItems);
            ShowDeleteRegexDialog(viewModel);
        }

        private void Import()
        {
            using (var openFileDialog = new System.Windows.Forms.OpenFileDialog())
            {
                // WinForms filter format: the description, a pipe, then the pattern.
                openFileDialog.Filter = "xml files (*.xml)|*.xml";
                openFileDialog.RestoreDirectory = true;

                if (openFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    // Get regex library from file to import
                    RegexLibrary loadedRegexLibrary = RegexLibrary.Load(openFileDialog.FileName);

                    // Load returning null is handled as an unreadable file; an error box is shown
                    // and nothing is added.
                    if (loadedRegexLibrary == null)
                    {
                        MessageBox.Show(RentaZoResourceManager.Instance.GetString("RegexAssistantDialog.RegexLibrary.ImportFailed.Text"), RentaZoResourceManager.Instance.GetString("RegexAssistantDialog.RegexLibrary.ImportFailed.Title"), MessageBoxButton.OK, MessageBoxImage.Error);
                    }
                    else
                    {
                        // Show import dialog
                        var viewModel = new ImportRegexDialogViewModel(loadedRegexLibrary);
                        var dialog = new ImportRegexDialog(viewModel);
                        if (dialog.ShowDialog() == true)
                        {
                            // After clicking import button
                            TelemetryLogger?.TrackEvent(new RegexAssistantImportEvent());
                            // Only the items the user kept in the import dialog are returned here.
                            var regexLibraryItems = viewModel.GetItemsForImport();
                            foreach (var regexLibraryItem in regexLibraryItems)
                            {
                                // Each item is added without saving, and the whole library is
                                // saved once after the loop, with labels.
                                regexLibrary.AddRegexToCustomLibrary(regexLibraryItem, false);
                            }
                            regexLibrary.Save(saveLabels: true);
                            // The plural text is used only when more than one item is imported, so
                            // 2 items give the plural text formatted with 2.
                            MessageBox.Show(string.Format(RentaZoResourceManager.Instance.GetString(regexLibraryItems.Count > 1 ? "RegexAssistantDialog.RegexLibrary.ImportSucceeded.Plural.Text" : "RegexAssistantDialog.RegexLibrary.ImportSucceeded.Text"), regexLibraryItems.Count), RentaZoResourceManager.Instance.GetString("RegexAssistantDialog.RegexLibrary.ImportSucceeded.Title"), MessageBoxButton.OK, MessageBoxImage.Information);
                        }
                    }

                    // Refresh item list
                    RaisePropertyChanged(nameof(RegexLibraryItems));
                    // This refresh runs whenever a file was picked, even when loading failed or
                    // the import dialog was cancelled.
                    RaisePropertyChanged(nameof(RegexLibraryHasItems));
                    // Refresh search results
                    SearchRegexLibraryItems(SearchText);
                }
            }
        }

        private void Export()
        {
            var exportLibrary = new RegexLibrary();
            // Only selected rows that are shown are exported; the Copy results go into a separate
            // library, so the export dialog's save writes these items alone, not the user's full
            // library.
            var selectedItems = FilteredRegexLibraryItems.FindAll(x => x.IsSelected).Select(x => RegexLibraryHelper.GetCustomLibraryItemByName(regexLibrary, x.Item.Name).Copy()).ToList();

            foreach (var selectedItem in selectedItems)
            {
                exportLibrary.AddRegexToCustomLibrary(selectedItem, false);
            }

            var dialog = new ExportRegexDialog(exportLibrary);
            // The result is ignored because exporting does not change the shown list.
            dialog.ShowDialog();
        }

        private void ManageLabels()
        {
            // These are the UI items of the selected shown rows; the total number of shown rows is
            // passed as well.
            var selectedItems = FilteredRegexLibraryItems.FindAll(x => x.IsSelected).Select(x => x.Item).ToList();
            var viewModel = new ManageLabelsDialogViewModel(selectedItems, FilteredRegexLibraryItems.Count);
            var dialog = new ManageLabelsDialog(viewModel);
            // Both conditions are needed: the dialog was confirmed and the view model reports an
            // edit.
            if (dialog.ShowDialog() == true && viewModel.IsEdited)
            {
                // Refresh the labels of the selected regexes in the custom regex library
                // 1. Check which labels exist before editing.
                // 2. Check which labels exist after editing.
                // 3. For those not present after editing, remove them from the selected regexes.
                // 4. For those not present before editing, add them to the selected regexes.

                List<LabelAndAffectedRegexes> generatedList = LabelAndAffectedRegexesHelper.CountLabelsForRegexes(selectedItems).Select(x => new LabelAndAffectedRegexes(x.Key, x.Value)).ToList();
                // The before-state is computed from the selected UI items, which the loops below
                // do not modify, because those loops edit the library entries instead.
                var beforeEdit = generatedList;
                var afterEdit = viewModel.Items.ToList();
                // Except compares by the equality of LabelAndAffectedRegexes, drops duplicates and
                // is evaluated lazily when the loops below run.
                var deletedLabels = beforeEdit.Except(afterEdit);
                var addedLabels = afterEdit.Except(beforeEdit);

                foreach (var label in deletedLabels)
                {
                    foreach (var item in selectedItems)
                    {
                        RegexLibraryItem rgx = RegexLibraryHelper.GetCustomLibraryItemByName(regexLibrary, item.Name);
                        // Only the first label whose value equals the name is removed; regexes
                        // without that label are skipped.
                        var labelToRemove = rgx.Labels.FirstOrDefault(x => x.Value == label.LabelName);
                        if (labelToRemove != null)
                        {
                            rgx.Labels.Remove(labelToRemove);
                        }
                    }
                }

                foreach (var label in addedLabels)
                {
                    foreach (var item in selectedItems)
                    {
                        RegexLibraryItem rgx = RegexLibraryHelper.GetCustomLibraryItemByName(regexLibrary, item.Name);
                        // The label is appended to the library entry of every selected regex.
                        rgx.Labels.Add(new RegexLibraryItemLabel { Value = label.LabelName});
                    }
                }

                // A single save after both passes persists all the label changes.
                regexLibrary.Save(saveLabels: true);

                // Rebuilds the UI items from the library so the edited labels appear, with
                // selection restored from selectionDict.
                SearchRegexLibraryItems(SearchText);
            }
        }

        /// <summary>
        /// Receives every search keystroke with a delay of 300 and raises Idled with the TextBox it
        /// last received.
        /// </summary>
        private readonly Debouncer<TextBox> debouncer = new Debouncer<TextBox>(300);
        /// <summary>
        /// Maps an item name to its last known checkbox state.
        /// </summary>
        private readonly Dictionary<string, bool> selectionDict;

        private void SearchTextChanged(TextBox textBox)
        {
            // Clearing the box skips the debounce, so the full list comes back at once.
            if (textBox.Text == string.Empty)
            {
                InvokeRegexLibraryItemSearch(textBox);
                return;
            }

            debouncer.OnEvent(textBox);
        }

        private void InvokeRegexLibraryItemSearch(TextBox textBox)
        {
            // Both the text and the names are upper-cased, which makes matching case-insensitive;
            // SearchText keeps this upper-cased form for later refreshes.
            var text = textBox.Text.ToUpper();
            SearchRegexLibraryItems(text);
            SearchText = text;
            RaisePropertyChanged(nameof(SearchText));
        }

        private void Debouncer_Idled(TextBox textBox)
        {
            // A null box cannot be searched, so it is ignored.
            if (textBox == null)
            {
                return;
            }

            // Invoke runs the search on the dialog's dispatcher thread, where the TextBox and the
            // bound properties belong; without an assigned dialog, no search runs.
            EditRegexLibraryDialog?.Dispatcher.Invoke(
                () => { InvokeRegexLibraryItemSearch(textBox); });
        }

        private void SearchRegexLibraryItems(string findString)
        {
            var filteredRegexLibraryItems = new List<RegexLibrarySelectableUIItem>();
            foreach (var selectableItem in RegexLibraryItems)
            {
                var item = selectableItem.Item;
                // An item matches if its upper-cased name or any upper-cased label contains the
                // search string; for "DATE", a name "Iso date" or a label "Dates" both match, and
                // an empty string matches every item.
                if (!item.Name.ToUpper().Contains(findString))
                {
                    // An item whose name does not match and that has no label list is excluded.
                    if (item.Labels == null)
                    {
                        continue;
                    }

                    if (item.Labels.FirstOrDefault(x => x.Value.ToUpper().Contains(findString)) == null)
                    {
                        continue;
                    }
                }

                filteredRegexLibraryItems.Add(selectableItem);
            }

            // Selection is restored from selectionDict and the result is published as the shown
            // list.
            FilterRegexLibraryItems(filteredRegexLibraryItems);
        }
    }
}
