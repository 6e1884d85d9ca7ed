/*
 * View model behind the regex assistant dialog. The user builds a pattern by typing, by appending
 * cheat-sheet snippets, or by picking an entry from a library dropdown that groups the
 * last-inserted, custom and built-in regexes. Every change to RegexText, ReplacementText or
 * TestingGroundText rebuilds the highlighted runs in TestingGroundContent and the replaced text in
 * AfterReplaceText. The dropdown list is built lazily into regexLibraryItems and thrown away after
 * library edits or a pick; typed search text is debounced and then filtered into
 * RegexLibraryFilteredItems. A caller hands in insert and activation callbacks through
 * SetInsertLocation, and Cleanup undoes the event and messenger registrations made by the
 * constructor.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using Bridarix.Utils;
using RentaZo.CommonControls.RegexAssistant.Helpers;
using RentaZo.CommonControls.RegexAssistant.Models;
using RentaZo.CommonControls.Telemetry;
using RentaZo.Common;
using RentaZo.Common.Telemetry.AppInsights;
using RentaZo.CoreStructures;
using Segment = RentaZo.CoreStructures.Segment;
using Microsoft.Extensions.DependencyInjection;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace RentaZo.CommonControls.RegexAssistant
{
    public class RegexAssistantDialogViewModel : RentaZo.Controls.WPF.Common.ViewModelBase
    {
        /// <summary>
        /// Upper bound on the testing-ground text length; it caps both typed text and text built
        /// from selected segments.
        /// </summary>
        private const int CharacterLimit = 4096;
        private readonly ISelectedSegmentsProvider selectedSegmentsProvider;
        /// <summary>
        /// Callbacks supplied by SetInsertLocation and dropped by ClearInsertLocation; a null value
        /// makes Insert and WindowActivated do nothing.
        /// </summary>
        private Action<string[]> insertAction;
        private Action activatedAction;
        /// <summary>
        /// The location key of the latest SetInsertLocation call, compared in ClearInsertLocation
        /// so that a caller can only clear its own registration.
        /// </summary>
        private string lastInsertedLocationKey;
        private bool isInsertSourceSegmentEnabled;
        private bool isInsertTargetSegmentEnabled;
        private bool showReplaceFields;
        /// <summary>
        /// Static, so every instance shares it, including clones. The empty string means no entry
        /// has been picked yet, and CreateLastInsertedRegexUIItem then returns null.
        /// </summary>
        private static string lastInsertedRegexItemName = string.Empty;

        public static IRentazoTelemetryLogger TelemetryLogger => MSDependencyContainer.Instance.ServiceProvider.GetService<IRentazoTelemetryLogger>();

        private readonly RegexLibrary regexLibrary = new RegexLibrary();
        /// <summary>
        /// Cache behind RegexLibraryItems; setting it to null makes the next read of that property
        /// rebuild the list from the library.
        /// </summary>
        public List<RegexLibraryUIItem> regexLibraryItems;
        private List<RegexLibraryUIItem> regexLibraryFilteredItems;
        private string regexText;
        private string searchText;
        private string replacementText;
        private string testingGroundText;
        private string afterReplaceText;
        private bool hasMatches;
        /// <summary>
        /// Background applied to the runs that cover regex matches in the testing ground.
        /// </summary>
        private Brush highlightBrush = new SolidColorBrush(Color.FromRgb(255, 219, 166));
        /// <summary>
        /// Holds the runs the testing ground displays; it is replaced, not mutated, by
        /// RecalculateHighlights so the property change is raised.
        /// </summary>
        private List<Inline> testingGroundContent = new List<Inline>();

        /// <summary>
        /// Collects text-change events from the library combo box and raises Idled with the combo
        /// box once input settles, so searching does not run on every keystroke.
        /// </summary>
        private readonly Debouncer<ComboBox> debouncer = new Debouncer<ComboBox>(300);

        /// <summary>
        /// The library must be loaded before RegexLibraryItems is first read by FilterRegexItems,
        /// because that getter builds the dropdown from the library's custom items.
        /// </summary>
        public RegexAssistantDialogViewModel()
        {
            selectedSegmentsProvider = Bridarix.Utils.Utils.IocContainer.Instance.Resolve<ISelectedSegmentsProvider>();

            HelpCommand = new RelayCommand(ShowHelp);
            EditRegexLibraryCommand = new RelayCommand(() => EditRegexLibrary());
            // Adding to the library requires a non-empty pattern that parses; IsValidRegex alone
            // would also accept an empty pattern.
            AddToRegexLibraryCommand = new RelayCommand(() => AddToRegexLibrary(), () => IsRegexNotEmpty && IsValidRegex);
            CopyRegexToClipboardCommand = new RelayCommand(() => CopyRegexToClipboard());
            CopyReplacementToClipboardCommand = new RelayCommand(() => CopyReplacementToClipboard());
            InsertSourceSegmentCommand = new RelayCommand(InsertSourceSegment);
            InsertTargetSegmentCommand = new RelayCommand(InsertTargetSegment);
            CheatSheetSelectionChangedCommand = new RelayCommand<SelectionChangedEventArgs>(OnCheatSheetSelectionChanged);
            CheatSheetDropDownClosedCommand = new RelayCommand<ComboBox>(OnCheatSheetDropDownClosed);
            RegexItemSelectionChangedCommand = new RelayCommand<SelectionChangedEventArgs>(OnRegexItemSelectionChanged);
            RegexItemDropDownClosedCommand = new RelayCommand<ComboBox>(OnRegexItemDropDownClosed);
            RegexItemDropDownOpenedCommand = new RelayCommand<ComboBox>(OnRegexItemDropDownOpened);

            InsertCommand = new RelayCommand(Insert);
            ActivatedCommand = new RelayCommand(WindowActivated);

            // Subscribed before any property is set, so later ShowReplaceFields changes always
            // reach OnPropertyChanged.
            PropertyChanged += OnPropertyChanged;
            debouncer.Idled += Debouncer_Idled;

            regexLibrary.Load();
            UpdateInsertSegmentCommands();

            if (selectedSegmentsProvider != null)
            {
                selectedSegmentsProvider.ActiveDocumentChanged += SelectedSegmentsProvider_ActiveDocumentChanged;
            }

            // Starts the dropdown with the full, unfiltered list and an empty search string.
            FilterRegexItems(RegexLibraryItems);

            // When a library entry is renamed elsewhere, the shared last-inserted name follows it;
            // otherwise CreateLastInsertedRegexUIItem would no longer find the entry by name.
            Messenger.Default.Register<RegexLibraryItemEditMessage>(this, (message) =>
            {
                if (lastInsertedRegexItemName != string.Empty && message.OldName == lastInsertedRegexItemName)
                {
                    lastInsertedRegexItemName = message.NewName;
                }
            });
        }

        public bool IsInsertSourceSegmentEnabled
        {
            get => isInsertSourceSegmentEnabled;
            set => Set(ref isInsertSourceSegmentEnabled, value);
        }

        public bool IsInsertTargetSegmentEnabled
        {
            get => isInsertTargetSegmentEnabled;
            set => Set(ref isInsertTargetSegmentEnabled, value);
        }

        public RegexAssistantDialog AssistantDialog { get; set; }

        public RelayCommand HelpCommand { get; }

        public RelayCommand EditRegexLibraryCommand { get; }

        public RelayCommand AddToRegexLibraryCommand { get; }

        public RelayCommand CopyRegexToClipboardCommand { get; }

        public RelayCommand CopyReplacementToClipboardCommand { get; }

        public RelayCommand InsertSourceSegmentCommand { get; }

        public RelayCommand InsertTargetSegmentCommand { get; }

        public RelayCommand InsertCommand { get; }

        public RelayCommand ActivatedCommand { get; }

        public RelayCommand<SelectionChangedEventArgs> CheatSheetSelectionChangedCommand { get; set; }

        public RelayCommand<ComboBox> CheatSheetDropDownClosedCommand { get; set; }

        public RelayCommand<SelectionChangedEventArgs> RegexItemSelectionChangedCommand { get; set; }

        public RelayCommand<ComboBox> RegexItemDropDownClosedCommand { get; set; }

        public RelayCommand<ComboBox> RegexItemDropDownOpenedCommand { get; set; }

        public RelayCommand<ComboBox> RegexItemPreviewTextInputCommand { get; set; }

        public bool ShowReplaceFields
        {
            get => showReplaceFields;
            set => Set(ref showReplaceFields, value);
        }

        /// <summary>
        /// Builds a fresh list on every read; the list is not cached.
        /// </summary>
        public List<RegexCheatSheetUIItem> RegexCheatSheetItems => CreateRegexCheatSheetUIItems();

        /// <summary>
        /// Lazily built and cached. Code that changes the library or the last-inserted name nulls
        /// the field so this getter rebuilds it.
        /// </summary>
        public List<RegexLibraryUIItem> RegexLibraryItems
        {
            get
            {
                if (regexLibraryItems == null)
                {
                    regexLibraryItems = CreateRegexDropdownUIItems();
                }

                return regexLibraryItems;
            }
        }

        public List<RegexLibraryUIItem> RegexLibraryFilteredItems
        {
            get => regexLibraryFilteredItems;
            set => Set(ref regexLibraryFilteredItems, value);
        }

        public string RegexText
        {
            get => regexText;
            set
            {
                // Set returns false when the value is unchanged, so the dependent notifications
                // and both recalculations run only on a real change.
                bool changed = Set(ref regexText, value);

                if (changed)
                {
                    CopyRegexToClipboardCommand.RaiseCanExecuteChanged();
                    AddToRegexLibraryCommand.RaiseCanExecuteChanged();
                    RaisePropertyChanged(nameof(IsValidRegex));
                    RaisePropertyChanged(nameof(IsRegexNotEmpty));
                    RecalculateHighlights();
                    RecalculateReplacement();
                }
            }
        }

        public string SearchText
        {
            get => searchText;
            set => Set(ref searchText, value);
        }

        /// <summary>
        /// An empty pattern counts as valid so the UI shows no error for it; DoRegexMatch and
        /// RecalculateReplacement check emptiness separately.
        /// </summary>
        public bool IsValidRegex => string.IsNullOrEmpty(RegexText) || RegexAssistantHelper.IsValidRegexExpression(RegexText);

        public bool IsRegexNotEmpty => !string.IsNullOrEmpty(RegexText);

        public string ReplacementText
        {
            get => replacementText;
            set
            {
                bool changed = Set(ref replacementText, value);
                if (changed)
                {
                    CopyReplacementToClipboardCommand.RaiseCanExecuteChanged();
                    RecalculateReplacement();
                }
            }
        }

        /// <summary>
        /// Caps the text at CharacterLimit and recalculates highlights and replacement when the
        /// stored value changes.
        /// </summary>
        public string TestingGroundText
        {
            get => testingGroundText;
            set
            {
                bool changed = false;

                // Longer input is stored truncated. For example, 5000 characters keep only the
                // first 4096. changed is forced to true so the recalculation runs even when the
                // truncated text equals what was already stored.
                if ((value?.Length ?? 0) > CharacterLimit)
                {
                    Set(ref testingGroundText, value.Substring(0, CharacterLimit));
                    changed = true;
                }

                // Because of short-circuiting, the untruncated value is only stored when no
                // truncation took place.
                if (changed || Set(ref testingGroundText, value))
                {
                    RecalculateHighlights();
                    RecalculateReplacement();
                }

                // Raised on every assignment, changed or not, so bindings on emptiness stay
                // current.
                RaisePropertyChanged(nameof(TestingGroundTextNotEmpty));
            }
        }

        public bool TestingGroundTextNotEmpty => !string.IsNullOrEmpty(TestingGroundText);

        public Brush HighlightBrush
        {
            get => highlightBrush;
            set => Set(ref highlightBrush, value);
        }

        public string AfterReplaceText
        {
            get => afterReplaceText;
            set => Set(ref afterReplaceText, value);
        }

        public bool HasMatches
        {
            get => hasMatches;
            set => Set(ref hasMatches, value);
        }

        /// <summary>
        /// Exposed for the view. It is set true when the library dropdown opens, and false once an
        /// entry has been applied in SetRegexItem.
        /// </summary>
        public bool IsTextChangedEventEnabled { get; private set; }

        private void SelectedSegmentsProvider_ActiveDocumentChanged(object sender, EventArgs e)
        {
            UpdateInsertSegmentCommands();
        }

        /// <summary>
        /// Both flags fall back to false when no segments provider was resolved.
        /// </summary>
        public void UpdateInsertSegmentCommands()
        {
            IsInsertSourceSegmentEnabled = selectedSegmentsProvider?.HasSelectedSourceSegments ?? false;
            IsInsertTargetSegmentEnabled = selectedSegmentsProvider?.HasSelectedTargetSegments ?? false;
        }

        /// <summary>
        /// Removes the provider subscription and the messenger registration made in the
        /// constructor.
        /// </summary>
        public override void Cleanup()
        {
            if (selectedSegmentsProvider != null)
            {
                selectedSegmentsProvider.ActiveDocumentChanged -= SelectedSegmentsProvider_ActiveDocumentChanged;
            }
            Messenger.Default.Unregister(this);
        }

        #region Events

        /// <summary>
        /// Only ShowReplaceFields triggers a layout change in the dialog; the null-conditional
        /// skips it before AssistantDialog is assigned.
        /// </summary>
        private void OnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(ShowReplaceFields))
            {
                AssistantDialog?.SetContentAlignment();
            }
        }

        private void ShowHelp()
        {
            DependencyCollector.GetDependency<IHelpHelper>("HelpHelper").ShowHelp("regex-assistant.html");
        }

        /// <summary>
        /// ShowDialog blocks until the editor closes. The cache is then cleared and the change
        /// raised, so bindings rebuild the dropdown from the edited library.
        /// </summary>
        private void EditRegexLibrary()
        {
            var viewModel = new EditRegexLibraryViewModel(regexLibrary);
            new EditRegexLibraryDialog(viewModel) { Owner = AssistantDialog }.ShowDialog();
            regexLibraryItems = null;
            RaisePropertyChanged(nameof(RegexLibraryItems));
        }

        private void AddToRegexLibrary()
        {
            // The replacement is only saved when the replace fields are shown, so a hidden
            // replacement value is not stored with the pattern.
            var viewModel = new AddToRegexLibraryDialogViewModel(regexLibrary, RegexText, ShowReplaceFields ? ReplacementText : string.Empty);
            new AddToRegexLibraryDialog(viewModel) { Owner = AssistantDialog }.ShowDialog();
            // Same cache reset as after editing, so a newly added regex appears in the dropdown.
            regexLibraryItems = null;
            RaisePropertyChanged(nameof(RegexLibraryItems));
        }

        private void CopyRegexToClipboard()
        {
            if (string.IsNullOrEmpty(RegexText))
            {
                return;
            }

            Clipboard.SetText(RegexText);
        }

        private void CopyReplacementToClipboard()
        {
            if (string.IsNullOrEmpty(ReplacementText))
            {
                return;
            }

            Clipboard.SetText(ReplacementText);
        }

        private void InsertSourceSegment()
        {
            InsertSegments(selectedSegmentsProvider?.GetSourceSegments());
        }

        private void InsertTargetSegment()
        {
            InsertSegments(selectedSegmentsProvider?.GetTargetSegments());
        }

        /// <summary>
        /// Joins the plain text of the given segments into the testing ground, one segment per
        /// line. Null or empty input leaves the current text untouched.
        /// </summary>
        private void InsertSegments(List<Segment> segments)
        {
            if (segments == null || !segments.Any())
            {
                return;
            }

            StringBuilder strBuilder = new StringBuilder();
            for (int i = 0; i < segments.Count; i++)
            {
                // Stops once the builder has passed the limit; any remaining segments would be cut
                // off by the final trim anyway.
                if (strBuilder.Length > CharacterLimit)
                {
                    break;
                }

                string text = segments[i].FinalPlainText;
                // The last segment, and any segment that would reach the limit, is appended
                // without a line break. For example, segments "abc" and "de" give "abc", a
                // newline, then "de".
                if (i == segments.Count - 1 || strBuilder.Length + text.Length >= CharacterLimit)
                {
                    strBuilder.Append(text);
                }
                else
                {
                    strBuilder.AppendLine(text);
                }
            }

            // Trims to at most CharacterLimit characters before assigning; the setter would also
            // truncate.
            TestingGroundText = strBuilder.ToString(0, Math.Min(CharacterLimit, strBuilder.Length));
        }

        /// <summary>
        /// Applies a cheat-sheet pick made with the list closed, such as by keyboard. Changes made
        /// while the list is open are left to OnCheatSheetDropDownClosed, so browsing the open list
        /// appends nothing.
        /// </summary>
        private void OnCheatSheetSelectionChanged(SelectionChangedEventArgs e)
        {
            var comboBox = e.Source as ComboBox;
            if (comboBox == null || comboBox.IsDropDownOpen)
            {
                return;
            }

            // Clearing the selection in AddCheatSheetItem raises this handler again with no added
            // items, and that call stops here.
            var item = e.AddedItems.Cast<RegexCheatSheetUIItem>().FirstOrDefault();
            if (item == null)
            {
                return;
            }

            AddCheatSheetItem(comboBox, item);
        }

        /// <summary>
        /// Applies whatever item is selected when the list closes; a null selection, including the
        /// one left by AddCheatSheetItem, does nothing.
        /// </summary>
        private void OnCheatSheetDropDownClosed(ComboBox comboBox)
        {
            var item = comboBox.SelectedItem as RegexCheatSheetUIItem;
            if (item == null)
            {
                return;
            }

            AddCheatSheetItem(comboBox, item);
        }

        /// <summary>
        /// Appends the snippet to the end of the current pattern, not at a caret position. Entries
        /// built with empty strings append nothing.
        /// </summary>
        private void AddCheatSheetItem(ComboBox comboBox, RegexCheatSheetUIItem item)
        {
            RegexText += item.Value;

            // Resets the combo box to its label text so the same snippet can be picked again and
            // the box always reads as a prompt.
            comboBox.SelectedItem = null;
            comboBox.Text = RentaZoResourceManager.Instance.GetTrickyString("RegexAssistantDialog.comboBoxCheatSheet.Text", null);
        }

        /// <summary>
        /// Applies a library pick, records built-in picks in telemetry by their name key, and
        /// remembers the pick as the last-inserted entry.
        /// </summary>
        private void OnRegexItemSelectionChanged(SelectionChangedEventArgs e)
        {
            var comboBox = e.Source as ComboBox;
            if (comboBox == null)
            {
                return;
            }

            var item = e.AddedItems.Cast<RegexLibraryUIItem>().FirstOrDefault();
            if (item == null)
            {
                return;
            }

            if (item.IsBuiltIn)
            {
                TelemetryLogger?.TrackEvent(new RegexAssistantBuiltInRegexSelectedEvent()
                {
                    RegexName = item.NameKey
                });
            }

            // Stored in the shared static field, so other instances and clones list this entry as
            // last inserted after their next rebuild.
            lastInsertedRegexItemName = item.Name;

            SetRegexItem(comboBox, item);
            SetRegexItemTextAfterDropDownClosed(comboBox);

            // Dropped so the next read of RegexLibraryItems rebuilds the last-inserted group
            // around the new pick.
            regexLibraryItems = null;
        }

        /// <summary>
        /// Applies the selected entry if the list closed with one still selected, then always
        /// restores the label text.
        /// </summary>
        private void OnRegexItemDropDownClosed(ComboBox comboBox)
        {
            var item = comboBox.SelectedItem as RegexLibraryUIItem;
            if (item != null)
            {
                SetRegexItem(comboBox, item);
            }

            SetRegexItemTextAfterDropDownClosed(comboBox);
        }

        /// <summary>
        /// An empty text is searched at once so the full list comes back right away; any other text
        /// waits for the debouncer.
        /// </summary>
        public void OnRegexItemTextChanged(ComboBox comboBox)
        {
            if (comboBox.Text == string.Empty)
            {
                SearchRegexItems(comboBox);
            }
            else
            {
                debouncer.OnEvent(comboBox);
            }
        }

        /// <summary>
        /// Runs the search for the combo box the debouncer reported; a null combo box is ignored.
        /// </summary>
        private void Debouncer_Idled(ComboBox comboBox)
        {
            if (comboBox == null)
            {
                return;
            }

            // The search touches the combo box and bound properties, so it runs through the
            // dialog's dispatcher. Nothing runs if AssistantDialog is not set.
            AssistantDialog?.Dispatcher.Invoke(() =>
            {
                SearchRegexItems(comboBox);
            });
        }

        /// <summary>
        /// Rebuilds the dropdown contents for the typed text. Matching is case-insensitive because
        /// the query and the compared strings are both upper-cased.
        /// </summary>
        private void SearchRegexItems(ComboBox comboBox)
        {
            // The label text and an empty text both mean no query: every real entry shows all its
            // labels again, and the full cached list is shown.
            if (comboBox.Text == RentaZoResourceManager.Instance.GetTrickyString("RegexAssistantDialog.comboBoxRegexLibrary.Text", null) || comboBox.Text == string.Empty)
            {
                foreach (RegexLibraryUIItem item in RegexLibraryItems)
                {
                    if (!item.IsPlaceholder && !item.IsSeparator)
                    {
                        item.ShowAllLabels();
                    }
                }

                FilterRegexItems(RegexLibraryItems);
                return;
            }

            string findString = comboBox.Text.ToUpper();
            var resultItemList = new List<RegexLibraryUIItem>();

            // include custom and built-in regexes with matching strings
            var customOnlyList = new List<RegexLibraryUIItem>();
            var builtInOnlyList = new List<RegexLibraryUIItem>();

            // Sorts matching entries into a custom group and a built-in group. Headers,
            // placeholders and separators have neither flag set, or an empty name, so they are
            // never copied.
            foreach (RegexLibraryUIItem item in RegexLibraryItems)
            {
                if (string.IsNullOrEmpty(item.Name))
                {
                    continue;
                }
                // skip last inserted, placeholders and separators
                if (item.IsCustomRegex && !item.IsLastInserted)
                {
                    if (IsRegexUIItemContainsFindString(item, findString))
                    {
                        customOnlyList.Add(item);
                    }
                }
                else if (item.IsBuiltIn && !item.IsLastInserted)
                {
                    if (IsRegexUIItemContainsFindString(item, findString))
                    {
                        builtInOnlyList.Add(item);
                    }
                }
            }

            // The last-inserted entry is rebuilt from the shared name, not taken from the cache.
            // It is kept only when it matches, and it then leads the list under its own header.
            RegexLibraryUIItem lastInsertedRegexUIItem = CreateLastInsertedRegexUIItem();
            if (lastInsertedRegexUIItem != null)
            {
                if (IsRegexUIItemContainsFindString(lastInsertedRegexUIItem, findString))
                {
                    RegexLibraryUIItem lastInsertedRegexHeader = CreateLastInsertedRegexHeader();
                    lastInsertedRegexHeader.IsLabelsPlaceholder = true;

                    resultItemList.Add(lastInsertedRegexHeader);
                    resultItemList.Add(lastInsertedRegexUIItem);
                }
                else
                {
                    lastInsertedRegexUIItem = null;
                }
            }

            // The custom header carries IsLabelsPlaceholder only when it is the first header.
            // After a last-inserted group it is preceded by a separator instead.
            if (customOnlyList.Count > 0)
            {
                var customRegexesHeader = CreateCustomRegexesHeader();
                if (lastInsertedRegexUIItem == null)
                {
                    customRegexesHeader.IsLabelsPlaceholder = true;
                }
                else
                {
                    resultItemList.Add(new RegexLibraryUIItem { IsSeparator = true });
                }

                resultItemList.Add(customRegexesHeader);
            }

            resultItemList.AddRange(customOnlyList);

            // A separator goes before the built-in group only when some group precedes it.
            if ((customOnlyList.Count > 0 && builtInOnlyList.Count > 0) || (lastInsertedRegexUIItem != null && builtInOnlyList.Count > 0))
            {
                resultItemList.Add(new RegexLibraryUIItem { IsSeparator = true });
            }

            if (builtInOnlyList.Count > 0)
            {
                var builtInRegexesHeader = CreateBuiltInRegexesHeader();
                // IsLabelsPlaceholder ends up on whichever header comes first. For example, for a
                // query that matches one custom and two built-in entries and not the last-inserted
                // one, the result is custom header (flagged), custom entry, separator, built-in
                // header, and both built-in entries.
                builtInRegexesHeader.IsLabelsPlaceholder = resultItemList.Count == 0;
                resultItemList.Add(builtInRegexesHeader);
                resultItemList.AddRange(builtInOnlyList);
            }

            // With nothing matched, a single placeholder carrying the localized no-matches text is
            // shown.
            if (resultItemList.Count == 0)
            {
                resultItemList.Add(new RegexLibraryUIItem { IsPlaceholder = true, Name = RentaZoResourceManager.Instance.GetTrickyString("RegexAssistantDialog.comboBoxRegexLibrary.NoMatches", null) });
            }

            // Only real entries get their labels narrowed to the query; headers and separators are
            // skipped.
            foreach (RegexLibraryUIItem item in resultItemList)
            {
                if (!item.IsPlaceholder && !item.IsSeparator)
                {
                    item.SelectLabels(findString);
                }
            }

            FilterRegexItems(resultItemList, findString);
        }

        /// <summary>
        /// True when the upper-cased query occurs in the name or in any label value; an entry
        /// without labels matches on its name alone.
        /// </summary>
        private bool IsRegexUIItemContainsFindString(RegexLibraryUIItem item, string findString)
        {
            if (item.Name.ToUpper().Contains(findString))
            {
                return true;
            }

            if (item.Labels?.FirstOrDefault(l => l.Value.ToUpper().Contains(findString)) != null)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Publishes the list and the query the view filters and highlights by; the default empty
        /// query means no filtering.
        /// </summary>
        private void FilterRegexItems(List<RegexLibraryUIItem> list, string searchText = "")
        {
            RegexLibraryFilteredItems = list;
            SearchText = searchText;
        }

        /// <summary>
        /// Clearing the text on open sends an empty text through OnRegexItemTextChanged, which
        /// restores the full list immediately.
        /// </summary>
        private void OnRegexItemDropDownOpened(ComboBox comboBox)
        {
            IsTextChangedEventEnabled = true;
            comboBox.Text = string.Empty;
        }

        /// <summary>
        /// Loads the entry's find and replace values into the editor, and shows the replace fields
        /// only when the entry has a replacement.
        /// </summary>
        private void SetRegexItem(ComboBox comboBox, RegexLibraryUIItem item)
        {
            // Each setter recalculates highlights and replacement on its own, so the pattern is
            // applied before the replacement.
            RegexText = item.FindValue;
            ReplacementText = item.ReplaceValue;
            ShowReplaceFields = !string.IsNullOrEmpty(item.ReplaceValue);

            IsTextChangedEventEnabled = false;
            // Clearing the selection raises a selection change with no added items, which
            // OnRegexItemSelectionChanged ignores.
            comboBox.SelectedItem = null;
        }

        /// <summary>
        /// Puts the localized label back as the combo box text so it reads as a prompt.
        /// </summary>
        private void SetRegexItemTextAfterDropDownClosed(ComboBox comboBox)
        {
            comboBox.Text = RentaZoResourceManager.Instance.GetTrickyString("RegexAssistantDialog.comboBoxRegexLibrary.Text", null);
        }

        #endregion

        /// <summary>
        /// Snippets offered by the cheat sheet, in display order; each value is appended verbatim
        /// to the pattern. The entries with empty strings and a true flag sit between the
        /// character-class, anchor and quantifier groups.
        /// </summary>
        private List<RegexCheatSheetUIItem> CreateRegexCheatSheetUIItems()
        {
            return new List<RegexCheatSheetUIItem>()
            {
                new RegexCheatSheetUIItem(".", RentaZoResourceManager.Instance.GetString("RegexAssistantDialog.CheatSheet.Character"), false),
                new RegexCheatSheetUIItem("[0-9]", RentaZoResourceManager.Instance.GetString("RegexAssistantDialog.CheatSheet.Digit"), false),
                new RegexCheatSheetUIItem(@"\d", RentaZoResourceManager.Instance.GetString("RegexAssistantDialog.CheatSheet.Digit"), false),
                new RegexCheatSheetUIItem(@"\D", RentaZoResourceManager.Instance.GetString("RegexAssistantDialog.CheatSheet.NotDigit"), false),
                new RegexCheatSheetUIItem(@"\w", RentaZoResourceManager.Instance.GetString("RegexAssistantDialog.CheatSheet.DigitOrLetter"), false),
                new RegexCheatSheetUIItem(@"\W", RentaZoResourceManager.Instance.GetString("RegexAssistantDialog.CheatSheet.NotDigitOrLetter"), false),
                new RegexCheatSheetUIItem(@"\s", RentaZoResourceManager.Instance.GetString("RegexAssistantDialog.CheatSheet.Whitespace"), false),
                new RegexCheatSheetUIItem(@"\S", RentaZoResourceManager.Instance.GetString("RegexAssistantDialog.CheatSheet.NotWhitespace"), false),
                new RegexCheatSheetUIItem(@"[a-z]", RentaZoResourceManager.Instance.GetString("RegexAssistantDialog.CheatSheet.LowercaseEnglish"), false),
                new RegexCheatSheetUIItem(@"[^a-z]", RentaZoResourceManager.Instance.GetString("RegexAssistantDialog.CheatSheet.NotLowercaseEnglish"), false),
                new RegexCheatSheetUIItem(@"[A-Z]", RentaZoResourceManager.Instance.GetString("RegexAssistantDialog.CheatSheet.UppercaseEnglish"), false),
                new RegexCheatSheetUIItem(@"[^A-Z]", RentaZoResourceManager.Instance.GetString("RegexAssistantDialog.CheatSheet.NotUppercaseEnglish"), false),
                new RegexCheatSheetUIItem(@"\p{L}", RentaZoResourceManager.Instance.GetString("RegexAssistantDialog.CheatSheet.Letter"), false),
                new RegexCheatSheetUIItem(@"\P{L}", RentaZoResourceManager.Instance.GetString("RegexAssistantDialog.CheatSheet.NotLetter"), false),
                new RegexCheatSheetUIItem(@"\p{Ll}", RentaZoResourceManager.Instance.GetString("RegexAssistantDialog.CheatSheet.Lowercase"), false),
                new RegexCheatSheetUIItem(@"\P{Ll}", RentaZoResourceManager.Instance.GetString("RegexAssistantDialog.CheatSheet.NotLowercase"), false),
                new RegexCheatSheetUIItem(@"\p{Lu}", RentaZoResourceManager.Instance.GetString("RegexAssistantDialog.CheatSheet.Uppercase"), false),
                new RegexCheatSheetUIItem(@"\P{Lu}", RentaZoResourceManager.Instance.GetString("RegexAssistantDialog.CheatSheet.NotUppercase"), false),
                new RegexCheatSheetUIItem("[AbC]", RentaZoResourceManager.Instance.GetString("RegexAssistantDialog.CheatSheet.SpecificCharacters"), false),
                new RegexCheatSheetUIItem("[^AbC]", RentaZoResourceManager.Instance.GetString("RegexAssistantDialog.CheatSheet.NotSpecificCharacters"), false),
                new RegexCheatSheetUIItem("", "", true),
                new RegexCheatSheetUIItem(@"(?i)", RentaZoResourceManager.Instance.GetString("RegexAssistantDialog.CheatSheet.CaseInsensitive"), false),
                new RegexCheatSheetUIItem(@"(?m)", RentaZoResourceManager.Instance.GetString("RegexAssistantDialog.CheatSheet.Multiline"), false),
                new RegexCheatSheetUIItem(@"(?x)", RentaZoResourceManager.Instance.GetString("RegexAssistantDialog.CheatSheet.FreeSpacing"), false),
                new RegexCheatSheetUIItem("^", RentaZoResourceManager.Instance.GetString("RegexAssistantDialog.CheatSheet.BeginningOfSegment"), false),
                new RegexCheatSheetUIItem("$", RentaZoResourceManager.Instance.GetString("RegexAssistantDialog.CheatSheet.EndOfSegment"), false),
                new RegexCheatSheetUIItem(@"\b", RentaZoResourceManager.Instance.GetString("RegexAssistantDialog.CheatSheet.WordBoundary"), false),
                new RegexCheatSheetUIItem(@"\B", RentaZoResourceManager.Instance.GetString("RegexAssistantDialog.CheatSheet.NotWordBoundary"), false),
                new RegexCheatSheetUIItem("", "", true),
                new RegexCheatSheetUIItem(@"?", RentaZoResourceManager.Instance.GetString("RegexAssistantDialog.CheatSheet.QuantifierZeroOrOne"), false),
                new RegexCheatSheetUIItem(@"*", RentaZoResourceManager.Instance.GetString("RegexAssistantDialog.CheatSheet.QuantifierZeroOrMore"), false),
                new RegexCheatSheetUIItem(@"+", RentaZoResourceManager.Instance.GetString("RegexAssistantDialog.CheatSheet.QuantifierOneOrMore"), false),
                new RegexCheatSheetUIItem(@"{n}", RentaZoResourceManager.Instance.GetString("RegexAssistantDialog.CheatSheet.QuantifierExactNumber"), false),
                new RegexCheatSheetUIItem(@"{n,m}", RentaZoResourceManager.Instance.GetString("RegexAssistantDialog.CheatSheet.QuantifierBetweenNumbers"), false),
            };
        }

        /// <summary>
        /// Builds the unfiltered dropdown: last-inserted header with the entry or a placeholder,
        /// separator, custom header with custom entries sorted by name or a placeholder, separator,
        /// built-in header and every built-in entry.
        /// </summary>
        private List<RegexLibraryUIItem> CreateRegexDropdownUIItems()
        {
            var resultItems = new List<RegexLibraryUIItem>();

            RegexLibraryUIItem lastInsertedRegexHeader = CreateLastInsertedRegexHeader();
            resultItems.Add(lastInsertedRegexHeader);

            RegexLibraryUIItem lastInsertedRegexUIItem = CreateLastInsertedRegexUIItem();
            if (lastInsertedRegexUIItem == null)
            {
                string placeholderText = RentaZoResourceManager.Instance.GetString("RegexAssistantDialogViewModel.RegexLibraryDropdown.LastInsertedRegexPlaceholder.Text");
                resultItems.Add(new RegexLibraryUIItem { IsPlaceholder = true, Name = "- " + placeholderText + " -" });
            }
            else
            {
                resultItems.Add(lastInsertedRegexUIItem);
            }

            resultItems.Add(new RegexLibraryUIItem { IsSeparator = true });

            resultItems.Add(CreateCustomRegexesHeader());

            // A null or empty custom list both show the custom placeholder, so the group always
            // has at least one row.
            List<RegexLibraryItem> sortedCustomItems = regexLibrary.CustomLibraryItemsSortedByName;
            if (sortedCustomItems == null || sortedCustomItems.Count == 0)
            {
                string placeholderText = RentaZoResourceManager.Instance.GetString("RegexAssistantDialogViewModel.RegexLibraryDropdown.CustomRegexPlaceholder.Text");
                resultItems.Add(new RegexLibraryUIItem { IsPlaceholder = true, Name = "- " + placeholderText + " -" });
            }
            else
            {
                foreach (RegexLibraryItem customRegexItem in regexLibrary.CustomLibraryItemsSortedByName)
                {
                    RegexLibraryUIItem customRegexUIItem = new RegexLibraryUIItem()
                    {
                        Name = customRegexItem.Name,
                        FindValue = customRegexItem.FindRegex,
                        ReplaceValue = customRegexItem.ReplaceRegex,
                        Description = customRegexItem.Description,
                        IsCustomRegex = true
                    };
                    customRegexUIItem.AddLabels(customRegexItem.Labels);

                    resultItems.Add(customRegexUIItem);
                }
            }

            resultItems.Add(new RegexLibraryUIItem { IsSeparator = true });

            resultItems.Add(CreateBuiltInRegexesHeader());

            // Built-in entries are added as the helper's own objects, not copies, so label changes
            // made while searching stay on those objects.
            resultItems.AddRange(BuiltInRegexHelper.BuiltInRegexLibrary);

            return resultItems;
        }

        /// <summary>
        /// The only header created with IsLabelsPlaceholder already set; it heads the full list and
        /// leads search results when the last-inserted entry matches.
        /// </summary>
        private RegexLibraryUIItem CreateLastInsertedRegexHeader()
        {
            return new RegexLibraryUIItem
            {
                IsPlaceholder = true,
                IsLabelsPlaceholder = true,
                Name = RentaZoResourceManager.Instance.GetString("RegexAssistantDialogViewModel.RegexLibraryDropdown.LastInsertedRegexHeader.Text"),
            };
        }

        private RegexLibraryUIItem CreateCustomRegexesHeader()
        {
            return new RegexLibraryUIItem
            {
                IsPlaceholder = true,
                Name = RentaZoResourceManager.Instance.GetString("RegexAssistantDialogViewModel.RegexLibraryDropdown.CustomRegexHeader.Text"),
            };
        }

        private RegexLibraryUIItem CreateBuiltInRegexesHeader()
        {
            return new RegexLibraryUIItem
            {
                IsPlaceholder = true,
                Name = RentaZoResourceManager.Instance.GetString("RegexAssistantDialogViewModel.RegexLibraryDropdown.BuiltinRegexHeader.Text"),
            };
        }

        /// <summary>
        /// Looks up the shared last-inserted name among custom entries first, then among built-ins,
        /// so a custom entry wins when both share a name. It returns null when no name is stored or
        /// the entry no longer exists.
        /// </summary>
        private RegexLibraryUIItem CreateLastInsertedRegexUIItem()
        {
            if (lastInsertedRegexItemName == string.Empty)
            {
                return null;
            }

            // Custom entries are copied into a new UI item flagged IsLastInserted, so the search
            // loop skips the copy in the custom group.
            RegexLibraryItem lastCustomRegexItem = RegexLibraryHelper.GetCustomLibraryItemByName(regexLibrary, lastInsertedRegexItemName);
            if (lastCustomRegexItem != null)
            {
                RegexLibraryUIItem lastUICustomRegexItem = new RegexLibraryUIItem()
                {
                    Name = lastCustomRegexItem.Name,
                    FindValue = lastCustomRegexItem.FindRegex,
                    ReplaceValue = lastCustomRegexItem.ReplaceRegex,
                    Description = lastCustomRegexItem.Description,
                    IsBuiltIn = false,
                    IsCustomRegex = true,
                    IsLastInserted = true
                };
                lastUICustomRegexItem.AddLabels(lastCustomRegexItem.Labels);

                return lastUICustomRegexItem;
            }

            // A built-in match is returned as the helper supplies it, without setting
            // IsLastInserted here.
            var lastBuiltInRegexItem = RegexLibraryHelper.GetBuiltInLibraryItemByName(lastInsertedRegexItemName);
            if (lastBuiltInRegexItem != null)
            {
                return lastBuiltInRegexItem;
            }

            return null;
        }

        /// <summary>
        /// A new instance runs the full constructor again, so it loads the library and registers
        /// with the messenger on its own. Only the four editor values are copied; insert callbacks
        /// and AssistantDialog are not.
        /// </summary>
        public RegexAssistantDialogViewModel Clone()
        {
            return new RegexAssistantDialogViewModel()
            {
                RegexText = RegexText,
                ReplacementText = ReplacementText,
                ShowReplaceFields = ShowReplaceFields,
                TestingGroundText = TestingGroundText,
            };
        }

        public List<Inline> TestingGroundContent { get => testingGroundContent; set => Set(ref testingGroundContent, value); }

        /// <summary>
        /// Splits the testing-ground text into alternating plain and highlighted runs, one
        /// highlighted run per match, and sets HasMatches when any match exists.
        /// </summary>
        private void RecalculateHighlights()
        {
            HasMatches = false;

            var paragraph = new List<Inline>();
            var currentPosition = 0;
            MatchCollection matches = DoRegexMatch();

            bool prevEndsWithLinebreak = false;
            if (matches != null && matches.Count > 0)
            {
                foreach (Match match in matches)
                {
                    HasMatches = true;
                    Run run = null;
                    // Text between the end of the previous match and this match becomes an
                    // unhighlighted run.
                    if (match.Index != currentPosition)
                    {
                        run = CreateRun(currentPosition, match.Index - currentPosition, isHighlight: false);
                        prevEndsWithLinebreak = AddRun(paragraph, run, prevEndsWithLinebreak);
                    }
                    // A zero-length match produces an empty run, which AddRun leaves out of the
                    // paragraph.
                    run = CreateRun(match.Index, match.Value.Length, isHighlight: true);
                    prevEndsWithLinebreak = AddRun(paragraph, run, prevEndsWithLinebreak);
                    currentPosition = match.Index + match.Value.Length;
                }
            }

            // Whatever follows the last match, or the whole text when nothing matched, becomes a
            // final plain run.
            if ((TestingGroundText?.Length ?? 0) > currentPosition)
            {
                var run = CreateRun(currentPosition, TestingGroundText.Length - currentPosition, isHighlight: false);

                AddRun(paragraph, run, prevEndsWithLinebreak);
            }

            TestingGroundContent = paragraph;
        }

        /// <summary>
        /// Keeps a carriage return and line feed pair together. When a run ends in a carriage
        /// return, the line feed is appended to it and the next run's leading line feed is removed.
        /// For example, text "a" CR LF "b" with pattern "a\r" gives a highlighted "a" CR LF and a
        /// plain "b".
        /// </summary>
        private bool AddRun(List<Inline> paragraph, Run run, bool prevEndsWithLinebreak)
        {
            // The line feed was already moved onto the previous run, so it is dropped here.
            if (prevEndsWithLinebreak && run.Text.StartsWith("\n"))
            {
                run.Text = run.Text.Substring(1, run.Text.Length - 1);
            }

            if (run.Text.Length != 0)
            {
                paragraph.Add(run);
            }

            // The run may already be in the paragraph; because it is the same object, the appended
            // line feed shows there too.
            if (run.Text.EndsWith("\r"))
            {
                run.Text += "\n";
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns null for an empty pattern, empty text, or a pattern that fails validation;
        /// exceptions thrown by the Matches call are swallowed and also give null.
        /// </summary>
        private MatchCollection DoRegexMatch()
        {
            if (!string.IsNullOrEmpty(RegexText) && !string.IsNullOrEmpty(TestingGroundText) && IsValidRegex)
            {
                try
                {
                    return Regex.Matches(TestingGroundText, RegexText);
                }
                catch
                {
                }
            }

            return null;
        }

        /// <summary>
        /// Cuts the run's text from TestingGroundText, so start and length must lie inside the
        /// current text.
        /// </summary>
        private Run CreateRun(int start, int length, bool isHighlight)
        {
            var run = new Run(TestingGroundText.Substring(start, length));
            if (isHighlight)
            {
                run.Background = HighlightBrush;
            }

            return run;
        }

        /// <summary>
        /// Falls back to the unchanged text when there is nothing to replace or the pattern is
        /// invalid.
        /// </summary>
        private void RecalculateReplacement()
        {
            if (string.IsNullOrEmpty(TestingGroundText) || string.IsNullOrEmpty(RegexText) || !IsValidRegex)
            {
                AfterReplaceText = TestingGroundText;
                return;
            }

            try
            {
                // A null replacement counts as empty, so matches are deleted. For example, "a1b2"
                // with pattern \d gives "ab".
                AfterReplaceText = Regex.Replace(TestingGroundText, RegexText, ReplacementText ?? string.Empty);
            }
            catch
            {
                AfterReplaceText = TestingGroundText;
            }
        }

        /// <summary>
        /// AssistantDialog must already be set, since it is dereferenced to show the insert button
        /// labelled with the localized text for the key.
        /// </summary>
        public void SetInsertLocation(string locationKey, Action<string[]> insertAction, Action activatedAction)
        {
            lastInsertedLocationKey = locationKey;
            this.insertAction = insertAction;
            this.activatedAction = activatedAction;
            AssistantDialog.UpdateInsertButton(true, RentaZoResourceManager.Instance.GetString(locationKey));
        }

        private void Insert()
        {
            // The second element is null when the replace fields are hidden, so callers can tell
            // there is no replacement.
            insertAction?.Invoke(new string[] { RegexText, ShowReplaceFields ? ReplacementText : null });
        }

        /// <summary>
        /// A null key clears whatever is registered. A given key clears only when it matches the
        /// latest SetInsertLocation key, so an older caller cannot remove a newer registration.
        /// </summary>
        public void ClearInsertLocation(string locationKey = null)
        {
            if (locationKey == null || lastInsertedLocationKey == locationKey)
            {
                AssistantDialog.UpdateInsertButton(false, string.Empty);
                insertAction = null;
                activatedAction = null;
            }
        }

        /// <summary>
        /// Forwards window activation to the registered caller, if any.
        /// </summary>
        private void WindowActivated()
        {
            activatedAction?.Invoke();
        }
    }
}
