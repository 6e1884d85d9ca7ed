/*
 * Backs a WPF dialog in which the user reviews reference files before import and sets a source
 * language, description and keywords for each file. The dialog model wraps each ImportTask in an
 * item model and exposes the items through a default collection view. It recomputes
 * ImportButtonEnabled whenever an item's Language changes or the list changes.
 * GetFinalizedImportTasks writes the item edits back into the wrapped tasks. Language selection
 * goes through LanguageToDisplayStringConverter, whose static list is filled by the dialog
 * constructor, so the converter depends on a dialog model having been created first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;

using GalaSoft.MvvmLight.Command;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.ReferenceDocuments.Import;
using System.ComponentModel;
using System.Windows.Data;
using RentaZo.Controls.WPF.Common;
using RentaZo.Languages;
using System.Windows;

namespace RentaZo.ReferenceDocuments.GUI.Import.CorpusImportReferenceFileDialog
{
    /// <summary>
    /// One row per file. The wrapped task is fixed at construction, and the editable fields raise
    /// change notifications through Set.
    /// </summary>
    internal class CorpusImportReferenceDialogItemViewModel : ViewModelBase
    {
        private readonly ImportTask importTask;
        private string fileName;
        /// <summary>
        /// Description starts empty while keywords and language start null. A null Language keeps
        /// the import disabled.
        /// </summary>
        private string description = string.Empty;
        private string keywords;
        private Language language;

        public CorpusImportReferenceDialogItemViewModel(ImportTask importTask)
        {
            if (importTask == null)
            {
                throw new ArgumentNullException("Import task can't be null");
            }

            this.importTask = importTask;
        }

        public ImportTask ImportTask
        {
            get { return this.importTask; }
        }

        public string FileName
        {
            get
            {
                return this.fileName;
            }
            set
            {
                Set(ref this.fileName, value);
            }
        }

        public string Description
        {
            get
            {
                return this.description;
            }
            set
            {
                Set(ref this.description, value);
            }
        }

        public string Keywords
        {
            get
            {
                return this.keywords;
            }
            set
            {
                Set(ref this.keywords, value);
            }
        }

        public Language Language
        {
            get { return this.language; }
            set { Set(ref this.language, value); }
        }
    }

    internal class CorpusImportReferenceFileDialogViewModel : ViewModelBase
    {
        public bool ImportButtonEnabled
        {
            get
            {
                // Needs this explicit check because All returns true for an empty list, which
                // would otherwise enable import with nothing to import.
                if (this.referenceFileItems.Count == 0)
                {
                    return false;
                }

                return this.referenceFileItems.All(item => (item.Language != null));
            }
        }

        public IReadOnlyCollection<string> DisplayedLanguageList { get; }

        public RelayCommand<Window> AddNewFilesCommand { get; }

        public RelayCommand<CorpusImportReferenceDialogItemViewModel> DeleteItemCommand { get; }

        public RelayCommand ImportCommand { get; }

        public ICollectionView ReferenceFileItems { get; }

        public Language TargetLanguage { get; }


        private readonly List<CorpusImportReferenceDialogItemViewModel> referenceFileItems;

        public CorpusImportReferenceFileDialogViewModel(IEnumerable<ImportTask> taskList,
            List<RentaZo.Languages.Language> sourceLanguageCollection, RentaZo.Languages.Language targetLanguage)
        {
            // Items are sorted by document name only here; files added later are inserted at the
            // top unsorted.
            this.referenceFileItems = new List<CorpusImportReferenceDialogItemViewModel>(
                ConvertImportTasksToItemViewModelList(taskList.OrderBy(x => x.ImportOptions.DocumentName)));

            // The underlying List raises no collection-change notifications, so every insert or
            // removal must be followed by an explicit Refresh of this view.
            this.ReferenceFileItems = CollectionViewSource.GetDefaultView(referenceFileItems);

            // Static assignment shared by every converter instance, so constructing another dialog
            // replaces the list for all of them.
            LanguageToDisplayStringConverter.languageList = sourceLanguageCollection;
            // Offers the full language list, sub-languages included, sorted by display name.
            this.DisplayedLanguageList = CorpusLangHelper.InitializeLanguageList(sourceLanguageCollection, false);

            this.AddNewFilesCommand = new RelayCommand<Window>(AddNewFiles);
            this.DeleteItemCommand = new RelayCommand<CorpusImportReferenceDialogItemViewModel>(DeleteItem);
            // Subscribing lets Language edits on the initial items re-evaluate
            // ImportButtonEnabled; items added later are subscribed in AddNewFiles.
            foreach (var item in this.referenceFileItems)
            {
                item.PropertyChanged += Item_PropertyChanged;
            }

            // Falls back to a Language built from the code "eng" when no target language is
            // supplied.
            if (targetLanguage != null)
            {
                TargetLanguage = targetLanguage;
            }
            else
            {
                TargetLanguage = new Language("eng");
            }
        }
        /// <summary>
        /// Mutates and returns the same ImportTask objects held by the items, replacing their
        /// LiveDocs options aspect and setting the source language code. item.Language is
        /// dereferenced, so every item must have a language, which is what ImportButtonEnabled
        /// checks.
        /// </summary>
        public IEnumerable<ImportTask> GetFinalizedImportTasks()
        {
            List<ImportTask> importTaskList = new List<ImportTask>();

            foreach (CorpusImportReferenceDialogItemViewModel item in this.referenceFileItems)
            {
                ImportTask modifiedItem = item.ImportTask;

                // Each file is marked for binary import and gets the parsed keyword list and the
                // entered description.
                modifiedItem.ImportOptions.SetAspect(new RentaZo.ReferenceDocuments.Import.LiveDocsImportOptions()
                {
                    ImportAsBinary = true,
                    Keywords = GetKeywordsFromString(item.Keywords),
                    Description = item.Description
                });
                modifiedItem.SourceLangCode = item.Language.LangCode;

                importTaskList.Add(modifiedItem);
            }

            return importTaskList;
        }

        private void ReferenceFileItemsListChanged()
        {
            // Refreshes the bound view so that inserted or removed rows appear, then re-announces
            // the button state, which depends on the item count.
            this.ReferenceFileItems.Refresh();
            RaisePropertyChanged(nameof(this.ImportButtonEnabled));
        }

        private void Item_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(CorpusImportReferenceDialogItemViewModel.Language))
            {
                RaisePropertyChanged(nameof(this.ImportButtonEnabled));
            }
        }

        private List<CorpusImportReferenceDialogItemViewModel> ConvertImportTasksToItemViewModelList(IEnumerable<ImportTask> taskList)
        {
            // Only FileName is seeded from the task's document name; the description, keywords and
            // language are left for the user to fill in.
            return taskList.Select(x => new CorpusImportReferenceDialogItemViewModel(x) { FileName = x.ImportOptions.DocumentName }).ToList();
        }

        private void AddNewFiles(Window dialogWindow)
        {
            // Resolves the native owner of the WPF window to a WinForms Form so the file picker
            // and progress form have a parent. FromHandle returns null when no WinForms control
            // owns that handle.
            var helper = new System.Windows.Interop.WindowInteropHelper(dialogWindow);

            var owner = helper.Owner;
            var ownerForm = (System.Windows.Forms.Form)System.Windows.Forms.Control.FromHandle(owner);

            ImportTask[] importTaskArray = LiveDocsImportControllerHelper.ImportFiles(ownerForm, false);

            // Null means nothing was picked or the examination did not finish, so the list is left
            // unchanged.
            if (importTaskArray == null)
            {
                return;
            }

            List<CorpusImportReferenceDialogItemViewModel> modifiedItems = ConvertImportTasksToItemViewModelList(importTaskArray);

            // Newly picked files go to the start of the list, above the existing rows.
            this.referenceFileItems.InsertRange(0, modifiedItems);

            foreach (var item in modifiedItems)
            {
                item.PropertyChanged += Item_PropertyChanged;
            }

            ReferenceFileItemsListChanged();
        }

        private void DeleteItem(CorpusImportReferenceDialogItemViewModel item)
        {
            // After removal the refresh updates the view and disables import if this was the last
            // item.
            this.referenceFileItems.Remove(item);
            ReferenceFileItemsListChanged();
        }

        /// <summary>
        /// Splits on commas and semicolons, trims each part, and drops empty parts and exact
        /// (case-sensitive) duplicates while keeping first-seen order. For example, "a, b;;a ,c"
        /// becomes a, b, c. Null or empty input gives an empty list.
        /// </summary>
        private List<string> GetKeywordsFromString(string keywordText)
        {
            List<string> keywordList = new List<string>();

            if (string.IsNullOrEmpty(keywordText))
            {
                return keywordList;
            }

            foreach (var keyword in keywordText.Split(',', ';'))
            {
                var trimmed = keyword.Trim();
                if (!string.IsNullOrEmpty(trimmed) && !keywordList.Contains(trimmed))
                {
                    keywordList.Add(trimmed);
                }
            }

            return keywordList;
        }
    }

    /// <summary>
    /// Passes only when the validated value is a BindingExpression whose data item is a row model
    /// with a non-null Language; every other case fails with no error content.
    /// </summary>
    internal class LanguageNotNullValidationRule : ValidationRule
    {
        public override ValidationResult Validate(object value, System.Globalization.CultureInfo cultureInfo)
        {
            BindingExpression expression = value as BindingExpression;
            if (expression != null)
            {
                CorpusImportReferenceDialogItemViewModel item = expression.DataItem as CorpusImportReferenceDialogItemViewModel;
                if (item != null)
                {
                    if (item.Language != null)
                    {
                        return new ValidationResult(true, null);
                    }
                }
            }

            return new ValidationResult(false, null);
        }
    }

    /// <summary>
    /// Shows a Language as its display name and maps a chosen name back by exact display-name match
    /// in the static list. ConvertBack returns UnsetValue for non-string input, and null when no
    /// language has that name.
    /// </summary>
    internal class LanguageToDisplayStringConverter : IValueConverter
    {
        public static List<RentaZo.Languages.Language> languageList;

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            RentaZo.Languages.Language lang = value as RentaZo.Languages.Language;
            return lang?.DisplayName;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string languageString = value as string;
            if (languageString == null)
            {
                return DependencyProperty.UnsetValue;
            }

            // Requires languageList to have been set by the dialog constructor; if two languages
            // share a display name, the first match wins.
            var selectedLanguage = languageList.Find(lang => lang.DisplayName == languageString);
            return selectedLanguage;
        }
    }
}
