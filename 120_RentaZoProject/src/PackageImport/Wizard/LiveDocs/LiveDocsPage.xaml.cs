/*
 * Drives the LiveDocs step of the package import wizard: the view opens modal dialogs, the page
 * view model holds one item view model per package LiveDocs entry, and a converter shows options
 * as localized text. Each item raises an event whenever its import option is assigned, and the
 * page view model answers a switch to ImportIntoLD by opening the single-item dialog and storing
 * the chosen target, or rolling the option back on cancel. A bulk action applies one dialog result
 * to every item while a flag keeps per-item dialogs closed. The view must register itself as Page
 * before any dialog opens.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using GalaSoft.MvvmLight.Command;
using RentaZo.Common;
using RentaZo.Controls.WPF.Common;
using RentaZo.Languages;
using RentaZo.Project.PackageImport.Models.Package;
using RentaZo.Project.PackageImport.Wizard.LiveDocs.BulkImportDialog;
using RentaZo.Project.PackageImport.Wizard.LiveDocs.ImportDialog;
using RentaZo.ReferenceDocuments.Common;

namespace RentaZo.Project.PackageImport.Wizard.LiveDocs
{
    /// <summary>
    /// Interaction logic for LiveDocsPage.xaml
    /// </summary>
    internal partial class LiveDocsPage : WizardPage, ILiveDocsPage
    {
        public LiveDocsPage()
        {
            InitializeComponent();

            if (!Controls.WPFDesignHelper.IsDesigning())
            {
                Controls.ControlLocalizer.Instance.SetAllWPFTexts(
                    System.Reflection.Assembly.GetExecutingAssembly(),
                    this);
            }

            // The view model gets a reference to this page only once the DataContext becomes a
            // LiveDocsPageViewModel, and that reference is what lets it open dialogs.
            DataContextChanged += LiveDocsPage_DataContextChanged;
        }

        private void LiveDocsPage_DataContextChanged(
            object? sender,
            DependencyPropertyChangedEventArgs e)
        {
            // Any other DataContext type is ignored, and a previously attached view model keeps
            // its Page reference.
            if (DataContext is LiveDocsPageViewModel viewModel)
            {
                viewModel.Page = this;
            }
        }

        /// <summary>
        /// Opens the single-item dialog modally over the wizard window and returns null for any
        /// dialog result other than true, such as cancel or closing the window; otherwise it
        /// returns the chosen target.
        /// </summary>
        public ImportIntoLiveDocsOptions? ShowImportIntoDialog(ImportLiveDocsControlViewModel controlViewModel)
        {
            var dialog = new ImportLiveDocsDialog(controlViewModel) { Owner = Wizard };
            if (dialog.ShowDialog() != true)
            {
                return null;
            }

            return dialog.Result;
        }

        /// <summary>
        /// Same pattern for the bulk dialog, with isRemote passed on unchanged; null means the user
        /// did not confirm.
        /// </summary>
        public LDBulkActionResult? ShowBulkImportIntoDialog(
            ImportLiveDocsControlViewModel controlViewModel,
            bool isRemote)
        {
            var dialog = new BulkImportDialog.BulkImportLiveDocsDialog(controlViewModel, isRemote) { Owner = Wizard };
            if (dialog.ShowDialog() != true)
            {
                return null;
            }

            return dialog.Result;
        }
    }

    /// <summary>
    /// Event data for a change of the import option of a LiveDocs item.
    /// </summary>
    internal class LDImportOptionChangedEventArgs
    {
        public LDImportOption OldValue { get; private set; }

        public LDImportOption NewValue { get; private set; }

        public LDImportOptionChangedEventArgs(LDImportOption oldValue, LDImportOption newValue)
        {
            OldValue = oldValue;
            NewValue = newValue;
        }
    }

    /// <summary>
    /// Defines a (page) class for managing Live Docs during package import.
    /// </summary>
    internal class LiveDocsPageViewModel : WizardPageViewModel
    {
        private readonly bool isServer;

        /// <summary>
        /// The same instances are stored back into the wizard state by SaveState, so a later visit
        /// to this page reuses them with their chosen options.
        /// </summary>
        private readonly IReadOnlyCollection<PackageLDItemViewModel> ldInfos;

        private readonly Func<IEnumerable<CorpusInfo>> initProjectLDs;

        private readonly Func<IEnumerable<CorpusInfo>> initLocalOrServerLDs;

        /// <summary>
        /// True only while ChangeLDImportOption assigns a bulk option, so OnLDImportOptionChanged
        /// does not open a dialog for each item.
        /// </summary>
        private bool suppressImportDialogOpen;

        public LiveDocsPageViewModel(
            bool isServer,
            WizardState wizardState,
            Func<IEnumerable<PackageLDItemViewModel>?> initPackageLDs,
            Func<IEnumerable<CorpusInfo>> initProjectLDs,
            Func<IEnumerable<CorpusInfo>> initLocalOrServerLDs)
            : base(wizardState)
        {
            this.isServer = isServer;

            // Saved items from an earlier visit take precedence over the package items; a null
            // initPackageLDs delegate or a null result leaves the page empty instead of throwing.
            ldInfos = wizardState.LiveDocs ??
                initPackageLDs?.Invoke()?.ToArray() ??
                Array.Empty<PackageLDItemViewModel>();
            // A collection view over the fixed array lets the page refresh the bound list after
            // options change without replacing the collection.
            LDInfos = System.Windows.Data.CollectionViewSource.GetDefaultView(ldInfos);

            this.initProjectLDs = initProjectLDs ?? throw new ArgumentNullException(nameof(initProjectLDs));
            this.initLocalOrServerLDs = initLocalOrServerLDs ?? throw new ArgumentNullException(nameof(initLocalOrServerLDs));

            // These subscriptions are removed in SaveState, so a page that ends with SaveState
            // leaves no handler behind when a later view model subscribes to the same items.
            foreach (var item in ldInfos)
            {
                item.LDImportOptionChanged += OnLDImportOptionChanged;
            }

            ChangeImportLDCommand = new RelayCommand<PackageLDItemViewModel>(ChangeImportLD);
        }

        public System.ComponentModel.ICollectionView LDInfos { get; }

        public override bool IsChangeAllOptionsVisible => true;

        /// <summary>
        /// Enabled only with at least one item, which ShowBulkImportIntoDialog needs because it
        /// reads the first item.
        /// </summary>
        public override bool IsChangeAllOptionsEnabled => ldInfos.Any();

        public ILiveDocsPage? Page { get; internal set; }

        public override void SaveState()
        {
            // Detaching before storing keeps this view model from reacting, and opening dialogs,
            // when a later page view model changes the reused items.
            foreach (var item in ldInfos)
            {
                item.LDImportOptionChanged -= OnLDImportOptionChanged;
            }

            wizardState.LiveDocs = ldInfos;
        }

        public RelayCommand<PackageLDItemViewModel> ChangeImportLDCommand { get; }

        protected override void ChangeAllOptions()
        {
            base.ChangeAllOptions();

            // A null result means the bulk dialog was cancelled, and no item is touched.
            var bulkResult = ShowBulkImportIntoDialog();
            if (bulkResult == null)
            {
                return;
            }

            foreach (var item in ldInfos)
            {
                ChangeLDImportOption(item, bulkResult);
            }

            // Makes the list re-read every item's option and target after the bulk change.
            LDInfos.Refresh();
        }

        /// <summary>
        /// The option is assigned with the suppression flag set, and the finally block clears the
        /// flag even if an event handler throws, so later single-item changes still open their
        /// dialog.
        /// </summary>
        private void ChangeLDImportOption(
            PackageLDItemViewModel item,
            BulkImportDialog.LDBulkActionResult result)
        {
            try
            {
                suppressImportDialogOpen = true;

                item.ImportOption = result.ImportOption;
            }
            finally
            {
                suppressImportDialogOpen = false;
            }

            if (result.ImportOption == LDImportOption.ImportIntoLD)
            {
                // Set it only after the property change to avoid the dialog to be opened by the item
                item.ImportInto = result.ImportIntoOption;
            }
        }

        /// <summary>
        /// Runs on every assignment of an item's ImportOption, including the rollback assigned
        /// below.
        /// </summary>
        private void OnLDImportOptionChanged(object? sender, LDImportOptionChangedEventArgs e)
        {
            if (sender is not PackageLDItemViewModel item)
            {
                return;
            }

            // Options other than ImportIntoLD need no target, and bulk changes supply their own
            // target afterwards.
            if (item.ImportOption != LDImportOption.ImportIntoLD || suppressImportDialogOpen)
            {
                // Import options are not dependent
                return;
            }

            // Example: an item goes from CreateNew to ImportIntoLD and the user cancels;
            // ImportOption is set back to CreateNew, this handler runs again and returns early,
            // and the item's PropertyChanged handler clears ImportInto.
            var importIntoOptions = ShowImportIntoDialog(item);
            if (importIntoOptions == null)
            {
                // Roll the value back in the package LD item if the user cancelled
                item.ImportOption = e.OldValue;

                // Makes the bound list re-read the reverted option.
                LDInfos.Refresh();
                return;
            }

            // Otherwise set it
            item.ImportInto = importIntoOptions;
        }

        /// <summary>
        /// Command handler for picking a different target for one item; cancelling keeps the
        /// current ImportInto and leaves ImportOption unchanged.
        /// </summary>
        private void ChangeImportLD(PackageLDItemViewModel item)
        {
            var importIntoOptions = ShowImportIntoDialog(item);
            if (importIntoOptions == null)
            {
                return;
            }

            item.ImportInto = importIntoOptions;
        }

        /// <summary>
        /// The dialog model is preselected with the item's current target, if any; Page must
        /// already have been set by LiveDocsPage when its DataContext was assigned.
        /// </summary>
        private ImportIntoLiveDocsOptions? ShowImportIntoDialog(PackageLDItemViewModel item)
        {
            var viewModel = new ImportLiveDocsControlViewModel(
                isServer: isServer,
                packageLD: item,
                initProjectLDs: initProjectLDs,
                initLocalOrServerLDs: initLocalOrServerLDs,
                selectedLD: item.ImportInto?.LiveDocs);

            return Page.ShowImportIntoDialog(viewModel);
        }

        /// <summary>
        /// The first item's remote flag is used for the whole dialog, so this needs at least one
        /// item and ignores the flags of the others.
        /// </summary>
        private LDBulkActionResult? ShowBulkImportIntoDialog()
        {
            var viewModel = new ImportLiveDocsControlViewModel(
                isServer: isServer,
                packageLDs: ldInfos,
                initProjectLDs: initProjectLDs,
                initLocalOrServerLDs: initLocalOrServerLDs);

            bool isRemote = ldInfos.ElementAt(0).IsRemote;
            return Page.ShowBulkImportIntoDialog(viewModel, isRemote);
        }
    }

    /// <summary>
    /// Defines the ViewModel class for the package LiveDocs wizard import items.
    /// </summary>
    internal class PackageLDItemViewModel : ViewModelBase
    {
        /// <summary>
        /// Raised after every assignment of ImportOption, whether or not the value changed.
        /// </summary>
        public event EventHandler<LDImportOptionChangedEventArgs>? LDImportOptionChanged;

        public PackageLDItemViewModel(PackageLiveDocs liveDocsInfo)
        {
            OriginalInfo = liveDocsInfo ?? throw new ArgumentNullException(nameof(liveDocsInfo));

            Name = liveDocsInfo.Name;
            LanguageCodes = liveDocsInfo.Languages;
            IsRemote = liveDocsInfo.IsRemote;

            // Remote entries offer only DoNotImport or Link, with Link as default; local entries
            // offer DoNotImport, CreateNew or ImportIntoLD, with CreateNew as default. No listener
            // exists yet, so setting the default opens no dialog.
            if (IsRemote)
            {
                // remote LiveDocs item can be linked only
                ImportOptions = new List<LDImportOption>
                {
                    LDImportOption.DoNotImport,
                    LDImportOption.Link,
                };

                ImportOption = LDImportOption.Link;
            }
            else
            {
                ImportOptions = new List<LDImportOption>
                {
                    LDImportOption.DoNotImport,
                    LDImportOption.CreateNew,
                    LDImportOption.ImportIntoLD,
                };

                ImportOption = LDImportOption.CreateNew;
            }

            // Subscribed after the default is set, so the initial option does not run the clearing
            // logic.
            PropertyChanged += OnPropertyChanged;
        }

        public PackageLiveDocs OriginalInfo { get; }

        public string Name { get; }

        public IReadOnlyCollection<string> LanguageCodes { get; }

        /// <summary>
        /// Joins the display names of all language codes in alphabetical order, separated by a
        /// comma and a space; an item without codes yields an empty string.
        /// </summary>
        public string Languages => string.Join(
            ", ",
            LanguageCodes.Select(x => new Language(x).DisplayName).OrderBy(x => x));

        public bool IsRemote { get; }

        public List<LDImportOption> ImportOptions { get; }

        /// <summary>
        /// Keeps the rule that only ImportIntoLD carries a target: any other option clears
        /// ImportInto.
        /// </summary>
        private void OnPropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName != nameof(ImportOption))
            {
                return;
            }

            if (ImportOption != LDImportOption.ImportIntoLD)
            {
                ImportInto = null;
            }
        }

        private LDImportOption importOption;

        public LDImportOption ImportOption
        {
            get => importOption;
            set
            {
                // The old value is captured before Set, so the event can report the transition.
                var oldValue = importOption;
                Set(ref importOption, value);
                LDImportOptionChanged?.Invoke(this, new LDImportOptionChangedEventArgs(oldValue, value));
            }
        }

        private ImportIntoLiveDocsOptions? importInto;

        public ImportIntoLiveDocsOptions? ImportInto
        {
            get => importInto;
            set => Set(ref importInto, value);
        }
    }

    /// <summary>
    /// Converts <see cref="LDImportOption"/> to the proper string.
    /// </summary>
    internal class LDImportOptionToStringConverter : System.Windows.Data.IValueConverter
    {
        /// <summary>
        /// Maps each known option to its localized resource string; a value that is not an
        /// LDImportOption, or an unlisted member, returns UnsetValue, which WPF binding treats as
        /// no value from the converter.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            LDImportOption option;

            if (value is LDImportOption importOption)
            {
                option = importOption;
            }
            else
            {
                return DependencyProperty.UnsetValue;
            }

            switch (option)
            {
                case LDImportOption.DoNotImport:
                    return RentaZoResourceManager.Instance.GetString("ImportPackageWizard.LiveDocs.ImportOptions.DoNotImport");
                case LDImportOption.CreateNew:
                    return RentaZoResourceManager.Instance.GetString("ImportPackageWizard.LiveDocs.ImportOptions.CreateNew");
                case LDImportOption.ImportIntoLD:
                    return RentaZoResourceManager.Instance.GetString("ImportPackageWizard.LiveDocs.ImportOptions.ImportIntoLD");
                case LDImportOption.Link:
                    return RentaZoResourceManager.Instance.GetString("ImportPackageWizard.LiveDocs.ImportOptions.Link");
                default:
                    return DependencyProperty.UnsetValue;
            }
        }

        /// <summary>
        /// Only one-way conversion is supported; any call back throws.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Wraps the LiveDocs item selected to import into.
    /// </summary>
    internal class ImportIntoLiveDocsOptions
    {
        /// <summary>
        /// A null item throws, so an ImportInto value is either null or holds a real target.
        /// </summary>
        public ImportIntoLiveDocsOptions(LiveDocsItem liveDocs)
        {
            LiveDocs = liveDocs ?? throw new ArgumentNullException(nameof(liveDocs));
        }

        public LiveDocsItem LiveDocs { get; }
    }
}
