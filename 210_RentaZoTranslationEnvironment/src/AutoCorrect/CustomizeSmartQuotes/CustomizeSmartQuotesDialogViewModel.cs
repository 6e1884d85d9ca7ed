/*
 * Backs a dialog for editing smart quote characters per language. Custom entries are listed first,
 * then built-in entries that no custom entry overrides. The user adds a language from a dropdown,
 * edits four quote strings, saves them into the custom library, or removes or restores an entry
 * through a warning dialog. The library object holds the data. The two lists are cached and
 * rebuilt lazily after being nulled and announced. previousSelectedLanguage is the baseline that
 * IsEditing compares the text fields against, so any command that moves away from unsaved edits
 * asks for a discard confirmation first.
 */
using System;
using CultureInfo = System.Globalization.CultureInfo;
using System.Collections.Generic;
using System.Linq;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using RentaZo.CommonControls;
using RentaZo.Common;
using RentaZo.Languages;
using RentaZo.TranslationEnvironment.AutoCorrect.CustomizeSmartQuotes.Models;


namespace RentaZo.TranslationEnvironment.AutoCorrect.CustomizeSmartQuotes
{
    public class CustomizeSmartQuotesDialogViewModel : ViewModelBase
    {
        //Models
        readonly SmartQuoteLibrary smartQuoteLibrary = new SmartQuoteLibrary();
        //List of existing language on the left hand side UI list
        List<SmartQuoteLanguageUIItem> smartQuoteLanguageUIItems;
        //List of languages available to user for adding. Shows in the Language Dropdown
        List<LanguageUIItem> dropdownLanguages;
        LanguageUIItem selectedNewLanguage;
        bool showAddLanguageDropdown;
        bool showResetSmartQuoteLink;
        bool isLanguageSelected;
        /// <summary>
        /// Baseline entry whose quote values were last loaded into or saved from the text fields;
        /// IsEditing compares against it, and RedoChanges returns the selection to it.
        /// </summary>
        SmartQuoteLanguageUIItem previousSelectedLanguage;
        SmartQuoteLanguageUIItem selectedLanguage;
        string singleQuoteOpening;
        string singleQuoteClosing;
        string doubleQuoteOpening;
        string doubleQuoteClosing;
        string resetSmartQuoteText;
        string editLangTitleText;

        /// <summary>
        /// Used as Owner of every warning dialog so it opens modally over this window; while null,
        /// the warning window has no owner.
        /// </summary>
        public CustomizeSmartQuotesDialog CustomizeSmartQuotesDialog { get; set; }

        /// <summary>
        /// Invoked only by SaveAndClose after the library is saved; if it is unset, saving still
        /// happens but nothing closes.
        /// </summary>
        public Action CloseCommand { get; set; }

        public CustomizeSmartQuotesDialogViewModel()
        {
            //Commands
            AddLanguageCommand = new RelayCommand(AddLanguage);
            ShowLanguageDropdownCommand = new RelayCommand(ShowLanguageDropdown);
            EditSmartQuoteCommand = new RelayCommand(EditSmartQuote);
            ShowWarningDialogCommand = new RelayCommand(ShowWarningDialog);
            SaveSmartQuoteCommand = new RelayCommand(SaveSmartQuote);
            SaveAndCloseCommand = new RelayCommand(SaveAndClose);
            HelpCommand = new RelayCommand(ShowHelp);

            // The library is loaded before any list property is read, because both lists are built
            // from it on first access.
            smartQuoteLibrary.Load(false);
            ShowAddLanguageDropdown = false;
            IsLanguageSelected = false;
        }

        //Smart Quote UI list that shows in the left hand side
        public List<SmartQuoteLanguageUIItem> SmartQuoteLanguageUIItems
        {
            get
            {
                // Lazy cache: ForceReloadSmartQuoteLanguageList nulls the field and raises a
                // change, so the next binding read rebuilds the list from the current library and
                // selection.
                if (smartQuoteLanguageUIItems == null)
                {
                    //User custom list quote is appended first
                    smartQuoteLanguageUIItems = CreateSmartQuoteUIItems();
                }

                return smartQuoteLanguageUIItems;
            }
        }

        //Languages available to user for adding
        public List<LanguageUIItem> DropdownLanguages
        {
            get
            {
                if (dropdownLanguages == null)
                {
                    // Header, placeholder and separator items carry no Language, hence the null
                    // filter. Any language already listed, custom or built-in, is excluded from
                    // the dropdown below.
                    var listviewLanguages = SmartQuoteLanguageUIItems.Select(i => i.Language).Where(lang => lang != null);
                    dropdownLanguages = Language.Languages
                                        .Select(lang =>
                                                new LanguageUIItem
                                                {
                                                    LangCode = lang.LangCode,
                                                    DisplayName = lang.DisplayName
                                                })
                                        .Where(lang => !listviewLanguages.Any(l => l.LangCode == lang.LangCode))
                                        .ToList();

                    // Set default selected value
                    selectedNewLanguage = dropdownLanguages.First();
                    // The field is written directly and the change raised by hand. First() needs
                    // at least one language left over, and each rebuild resets the default to that
                    // first language.
                    RaisePropertyChanged(nameof(SelectedNewLanguage));
                }

                return dropdownLanguages;
            }
        }

        //The selected quote that was clicked on the UI list
        public SmartQuoteLanguageUIItem SelectedLanguage
        {
            get => selectedLanguage;
            set
            {
                // The old value is kept before Set so the edit command can still compare the text
                // fields against the entry they were loaded from. It is overwritten even when Set
                // sees no change.
                previousSelectedLanguage = selectedLanguage;
                Set(() => SelectedLanguage, ref selectedLanguage, value);
            }
        }

        public bool ShowAddLanguageDropdown
        {
            get => showAddLanguageDropdown;
            set
            {
                Set(() => ShowAddLanguageDropdown, ref showAddLanguageDropdown, value);
            }
        }

        public bool IsLanguageSelected
        {
            get => isLanguageSelected;
            set
            {
                Set(() => IsLanguageSelected, ref isLanguageSelected, value);
            }
        }

        public bool ShowResetSmartQuoteLink
        {
            get => showResetSmartQuoteLink;
            set
            {
                Set(() => ShowResetSmartQuoteLink, ref showResetSmartQuoteLink, value);
            }
        }

        public LanguageUIItem SelectedNewLanguage
        {
            get => selectedNewLanguage;
            set
            {
                Set(() => SelectedNewLanguage, ref selectedNewLanguage, value);
            }
        }

        public string ResetSmartQuoteText
        {
            get => resetSmartQuoteText;
            set
            {
                Set(() => ResetSmartQuoteText, ref resetSmartQuoteText, value);
            }
        }

        public string EditLangTitleText
        {
            get => editLangTitleText;
            set
            {
                Set(() => EditLangTitleText, ref editLangTitleText, value);
            }
        }

        public string SingleQuoteOpening
        {
            get => singleQuoteOpening;
            set
            {
                Set(() => SingleQuoteOpening, ref singleQuoteOpening, value);
                // IsEditing is computed from these fields, so each quote setter announces it too.
                RaisePropertyChanged("IsEditing");
            }
        }

        public string SingleQuoteClosing
        {
            get => singleQuoteClosing;
            set
            {
                Set(() => SingleQuoteClosing, ref singleQuoteClosing, value);
                RaisePropertyChanged("IsEditing");
            }
        }

        public string DoubleQuoteOpening
        {
            get => doubleQuoteOpening;
            set
            {
                Set(() => DoubleQuoteOpening, ref doubleQuoteOpening, value);
                RaisePropertyChanged("IsEditing");
            }
        }

        public string DoubleQuoteClosing
        {
            get => doubleQuoteClosing;
            set
            {
                Set(() => DoubleQuoteClosing, ref doubleQuoteClosing, value);
                RaisePropertyChanged("IsEditing");
            }
        }

        public bool IsEditing
        {
            get
            {
                // A field counts as edited only when it is non-null and differs from the baseline.
                // For example, with a baseline whose SingleQuote is null, typing "" into the
                // opening box gives "" != null, so it counts as edited. With no baseline at all,
                // any non-null text counts.
                if (SingleQuoteOpening != null && previousSelectedLanguage?.SingleQuote?.Opening != SingleQuoteOpening)
                    return true;
                if (SingleQuoteClosing != null && previousSelectedLanguage?.SingleQuote?.Closing != SingleQuoteClosing)
                    return true;
                if (DoubleQuoteOpening != null && previousSelectedLanguage?.DoubleQuote?.Opening != DoubleQuoteOpening)
                    return true;
                if (DoubleQuoteClosing != null && previousSelectedLanguage?.DoubleQuote?.Closing != DoubleQuoteClosing)
                    return true;
                return false;
            }
        }

        public RelayCommand AddLanguageCommand { get; }

        public RelayCommand ShowLanguageDropdownCommand { get; }

        public RelayCommand EditSmartQuoteCommand { get; }

        public RelayCommand ShowWarningDialogCommand { get; }

        public RelayCommand SaveSmartQuoteCommand { get; }

        public RelayCommand SaveAndCloseCommand { get; }

        public RelayCommand HelpCommand { get; }

        public void SaveAndClose()
        {
            if (IsEditing)
            {
                // A null dialog result counts as "do not discard", so closing the warning window
                // keeps this dialog open. Confirming drops the unsaved text and goes on to save
                // the library.
                bool discardChanges = ShowWarningDialog(DialogType.Discard) ?? false;
                if (!discardChanges)
                    return;
            }

            smartQuoteLibrary.Save();
            CloseCommand?.Invoke();
        }

        public void SaveSmartQuote()
        {
            if (selectedLanguage == null)
            {
                return;
            }

            // A quote pair is stored only when its opening or closing text is non-empty, and a
            // missing half becomes an empty string. For example, opening "a" and closing null give
            // {Opening "a", Closing ""}, while two empty boxes give null.
            SmartQuoteLanguageModel newSmartQuoteLanguage = new SmartQuoteLanguageModel
            {
                LangCode = selectedLanguage.Language.LangCode,
                SingleQuote = !string.IsNullOrEmpty(SingleQuoteOpening) || !string.IsNullOrEmpty(SingleQuoteClosing) ?
                                new SmartQuoteModel { Opening = SingleQuoteOpening ?? string.Empty, Closing = SingleQuoteClosing ?? string.Empty } : null,
                DoubleQuote = !string.IsNullOrEmpty(DoubleQuoteOpening) || !string.IsNullOrEmpty(DoubleQuoteClosing) ?
                                new SmartQuoteModel { Opening = DoubleQuoteOpening ?? string.Empty, Closing = DoubleQuoteClosing ?? string.Empty } : null,
            };

            smartQuoteLibrary.AddSmartQuoteToLibrary(newSmartQuoteLanguage, true);
            ForceReloadSmartQuoteLanguageList();
            // The list is nulled before selectedLanguage is replaced, but it is rebuilt lazily and
            // marks IsSelected by LangCode, which stays the same. The field is set directly, so no
            // SelectedLanguage change is raised. Making the saved entry the baseline turns
            // IsEditing false. A null closing box compared with a stored "" is ignored by the
            // non-null check.
            selectedLanguage = ConvertSmartQuoteLanguageModelToUI(newSmartQuoteLanguage, true, selectedLanguage.HasBuiltIn, true);
            previousSelectedLanguage = selectedLanguage;
            RaisePropertyChanged("IsEditing");
        }

        public void AddLanguage()
        {
            // The discard prompt appears only when there are unsaved edits on a selected entry.
            if (IsEditing && selectedLanguage != null)
            {
                bool discardChanges = ShowWarningDialog(DialogType.Discard) ?? false;
                if (!discardChanges)
                    return;
            }

            //Add new selected language to custom library list
            SmartQuoteLanguageModel selectedSmartQuote = new SmartQuoteLanguageModel { LangCode = selectedNewLanguage.LangCode };
            // The new custom entry carries only the language code, with no quote pairs.
            smartQuoteLibrary.AddSmartQuoteToLibrary(selectedSmartQuote, true);

            //Convert to UI
            selectedLanguage = ConvertSmartQuoteLanguageModelToUI(selectedSmartQuote, true, smartQuoteLibrary.BuiltInSmartQuoteLibrary?.ContainsKey(selectedSmartQuote.LangCode) ?? false);
            // The baseline is set before the fields are loaded. The new entry has null quote
            // pairs, so every field becomes null and IsEditing reads false.
            previousSelectedLanguage = selectedLanguage;
            LoadSelectedLanguageToUI();
            RaisePropertyChanged("IsEditing");

            // Show on UI
            ForceReloadSmartQuoteLanguageList();
            // The dropdown is rebuilt so the language just added drops out of it and the default
            // moves to the first remaining language.
            ForceReloadLanguageDropdown();
            ShowAddLanguageDropdown = false;
        }

        public void ShowLanguageDropdown()
        {
            ShowAddLanguageDropdown = true;
        }

        public void ShowWarningDialog()
        {
            // Requires a selected entry. An entry with a built-in version gets Restore, and one
            // without gets Remove. This method does not change the library itself; it only
            // refreshes the lists when the dialog returns true.
            var dialogType = selectedLanguage.HasBuiltIn ? DialogType.Restore : DialogType.Remove;
            string langCode = selectedLanguage.Language.LangCode;
            bool? dialogResult = ShowWarningDialog(dialogType, langCode);   

            if (dialogResult == true)
            {
                if (dialogType == DialogType.Remove)
                {
                    // reset selection
                    IsLanguageSelected = false;
                    // Selection is cleared only for Remove. A restored language stays in the list,
                    // so only Remove reloads the dropdown below: only then does the language leave
                    // the list and become addable again.
                    SelectedLanguage = null;
                }

                ForceReloadSmartQuoteLanguageList();
                if (dialogType == DialogType.Remove)
                {
                    ForceReloadLanguageDropdown();
                }
            }
        }

        public void EditSmartQuote()
        {
            if (selectedLanguage == null)
            {
                return;
            }

            // When the selection has moved away from an entry with unsaved edits and the user
            // declines to discard them, RedoChanges puts the selection back on that entry.
            if (IsEditing && previousSelectedLanguage != null)
            {
                bool discardChanges = ShowWarningDialog(DialogType.Discard) ?? false;
                if (!discardChanges) {
                    RedoChanges();
                    return;
                }
            }

            IsLanguageSelected = true;

            // Only custom entries can be reset.
            ShowResetSmartQuoteLink = selectedLanguage.IsCustom;
            EditLangTitleText = string.Format(RentaZoResourceManager.Instance.GetTrickyString(
                "CustomizeSmartQuotesDialog.EditSmartQuote.Tite", (CultureInfo)null), selectedLanguage.Language.DisplayName);
            // The link text depends on whether a built-in entry exists: "restore" for an entry
            // with one, "remove" for an entry without one.
            ResetSmartQuoteText = selectedLanguage.HasBuiltIn ?
                RentaZoResourceManager.Instance.GetTrickyString("CustomizeSmartQuotesDialog.EditSmartQuote.RestoreSmartQuoteLink", (CultureInfo)null) :
                RentaZoResourceManager.Instance.GetTrickyString("CustomizeSmartQuotesDialog.EditSmartQuote.RemoveSmartQuoteLink", (CultureInfo)null);

            // Loading fires IsEditing against the old baseline for each field. The baseline is
            // then moved to the new entry and IsEditing raised once more, so it ends up false.
            LoadSelectedLanguageToUI();
            previousSelectedLanguage = selectedLanguage;
            RaisePropertyChanged("IsEditing");
        }

        private void ShowHelp()
        {
            DependencyCollector.GetDependency<IHelpHelper>("HelpHelper").ShowHelp("smart-quotes.html");
        }

        /// <summary>
        /// Builds the list in this order: custom header, custom entries or a placeholder,
        /// separator, built-in header, then built-in entries or a placeholder. For example, custom
        /// {de} with built-in {de, fr} gives header, de (custom, HasBuiltIn true), separator,
        /// header, fr. Items whose code matches selectedLanguage are marked selected.
        /// </summary>
        private List<SmartQuoteLanguageUIItem> CreateSmartQuoteUIItems()
        {
            List<SmartQuoteLanguageUIItem> uiItems = new List<SmartQuoteLanguageUIItem>();

            // Custom Smart Quote first
            uiItems.Add(new SmartQuoteLanguageUIItem
            {
                LabelName = RentaZoResourceManager.Instance.GetTrickyString("CustomizeSmartQuotesDialog.LanguageList.CustomSmartQuote.Header", (CultureInfo)null),
                IsTitle = true,
            });

            if (smartQuoteLibrary.CustomLibraryItemsSortedByName == null || !smartQuoteLibrary.CustomLibraryItemsSortedByName.Any())
            {
                // Add custom language placeholder if no custom language
                string emptyText = RentaZoResourceManager.Instance.GetTrickyString("CustomizeSmartQuotesDialog.LanguageList.CustomSmartQuote.Empty", (CultureInfo)null);
                uiItems.Add(new SmartQuoteLanguageUIItem
                {
                    LabelName = $"- {emptyText} -",
                    IsPlaceholder = true,
                });
            }
            else
            {
                //Load custom add language
                foreach (var customSmartQuoteLanguage in smartQuoteLibrary.CustomLibraryItemsSortedByName)
                {
                    bool hasBuiltIn = smartQuoteLibrary.BuiltInSmartQuoteLibrary?.ContainsKey(customSmartQuoteLanguage.LangCode) ?? false;
                    var uiItem = ConvertSmartQuoteLanguageModelToUI(customSmartQuoteLanguage, true, hasBuiltIn, selectedLanguage?.Language.LangCode == customSmartQuoteLanguage.LangCode);

                    uiItems.Add(uiItem);
                }
            }

            // Add Separator
            uiItems.Add(new SmartQuoteLanguageUIItem { IsSeparator = true });

            // Add Built in Smart Quote next
            uiItems.Add(new SmartQuoteLanguageUIItem
            {
                LabelName = RentaZoResourceManager.Instance.GetTrickyString("CustomizeSmartQuotesDialog.LanguageList.BuiltInSmartQuote.Header", (CultureInfo)null),
                IsTitle = true,
            });

            if (smartQuoteLibrary.BuiltInLibraryItemsSortedByName == null ||
                !smartQuoteLibrary.BuiltInLibraryItemsSortedByName.Any())
            {
                // Add BuiltIn language placeholder if no BuiltIn language
                string emptyText = RentaZoResourceManager.Instance.GetTrickyString("CustomizeSmartQuotesDialog.LanguageList.BuiltInSmartQuote.Empty", (CultureInfo)null);
                uiItems.Add(new SmartQuoteLanguageUIItem
                {
                    LabelName = $"- {emptyText} -",
                    IsPlaceholder = true,
                });
            }
            else
            {
                //Load builtIn language not overriden by customs
                foreach (var builtInSmartQuoteLanguage in smartQuoteLibrary.BuiltInLibraryItemsSortedByName)
                {
                    // A built-in language that has a custom entry is already listed above, so it
                    // is skipped here.
                    if (smartQuoteLibrary.CustomSmartQuoteLibrary?.ContainsKey(builtInSmartQuoteLanguage.LangCode)?? false)
                        continue;

                    var uiItem = ConvertSmartQuoteLanguageModelToUI(builtInSmartQuoteLanguage, false, true, selectedLanguage?.Language.LangCode == builtInSmartQuoteLanguage.LangCode);

                    uiItems.Add(uiItem);
                }
            }

            return uiItems;
        }

        private void LoadSelectedLanguageToUI()
        {
            // A missing quote pair leaves its fields null, and IsEditing ignores null fields.
            SingleQuoteOpening = selectedLanguage.SingleQuote?.Opening;
            SingleQuoteClosing = selectedLanguage.SingleQuote?.Closing;
            DoubleQuoteOpening = selectedLanguage.DoubleQuote?.Opening;
            DoubleQuoteClosing = selectedLanguage.DoubleQuote?.Closing;
        }

        private void ForceReloadSmartQuoteLanguageList()
        {
            smartQuoteLanguageUIItems = null;
            // Raising the change makes the binding read the getter again, which rebuilds the list
            // because the cache is now null.
            RaisePropertyChanged(nameof(SmartQuoteLanguageUIItems));
        }

        private void ForceReloadLanguageDropdown()
        {
            dropdownLanguages = null;
            RaisePropertyChanged(nameof(DropdownLanguages));
        }

        private bool? ShowWarningDialog(DialogType type, string langCode = null)
        {
            WarningDialogViewModel warningDialogViewModel = new WarningDialogViewModel(smartQuoteLibrary, type, langCode);

            WarningDialog warningDialog = new WarningDialog(warningDialogViewModel);
            // ShowDialog blocks until the warning window closes and returns its DialogResult,
            // which may be null.
            warningDialog.Owner = CustomizeSmartQuotesDialog;

            var result = warningDialog.ShowDialog();
            return result;
        }

        /// <summary>
        /// IsCustom decides whether the reset link is shown. HasBuiltIn chooses between the Restore
        /// and Remove paths.
        /// </summary>
        private SmartQuoteLanguageUIItem ConvertSmartQuoteLanguageModelToUI(SmartQuoteLanguageModel smartQuote, bool isCustom, bool hasBuiltIn, bool isSelected = false)
        {
            return new SmartQuoteLanguageUIItem
            {
                Language = new LanguageUIItem { LangCode = smartQuote.LangCode, DisplayName = Language.GetLongName(smartQuote.LangCode) },
                SingleQuote = smartQuote.SingleQuote,
                DoubleQuote = smartQuote.DoubleQuote,
                IsSelected = isSelected,
                HasBuiltIn = hasBuiltIn,
                IsCustom = isCustom,
            };
        }

        /// <summary>
        /// Puts the selection back on the baseline entry without using the setter, so the baseline
        /// stays and the typed text still counts as edits. The typed values are captured before the
        /// list reload and written back after it, and each write re-raises IsEditing.
        /// </summary>
        private void RedoChanges()
        {
            previousSelectedLanguage.IsSelected = true;
            selectedLanguage = previousSelectedLanguage;

            //Force reload on textbox bindings
            string singleQuoteOpening = SingleQuoteOpening;
            string singleQuoteClosing = SingleQuoteClosing;
            string doubleQuoteOpening = DoubleQuoteOpening;
            string doubleQuoteClosing = DoubleQuoteClosing;
            ForceReloadSmartQuoteLanguageList();
            SingleQuoteOpening = singleQuoteOpening;
            SingleQuoteClosing = singleQuoteClosing;
            DoubleQuoteOpening = doubleQuoteOpening;
            DoubleQuoteClosing = doubleQuoteClosing;
        }
    }
}
