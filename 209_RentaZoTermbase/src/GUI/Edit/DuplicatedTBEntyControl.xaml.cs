/*
 * Checks whether a term entry being created already exists in the selected termbases and shows the
 * matches. Search runs one exact-match lookup per term on a BackgroundWorker and builds one
 * TBViewModel per termbase, ordered by rank. It puts the list on screen through the Dispatcher.
 * The completion handler hides the searching label, clears IsBusy, stores what was searched and
 * then calls the owning form's SearchFinished. Clicking a merge image in a result row switches
 * that entry's MergeWithTerm flag.
 */
namespace RentaZo.Termbase.GUI.Edit
{
    using RentaZo.Common;
    using RentaZo.Controls.ResFx;
    using RentaZo.Languages;
    using RentaZo.Termbase.Common;
    using RentaZo.Utils.Gui;

    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;

    [NonLocalized]
    public partial class DuplicatedTBEntyControl : UserControl
    {
        /// <summary>
        /// Owning form, told through SearchFinished each time a background search completes.
        /// </summary>
        CreateTBEntryForm createForm;
        public DuplicatedTBEntyControl(CreateTBEntryForm createForm)
        {
            this.createForm = createForm;

            this.InitializeComponent();
            // Binding to itself lets the XAML resolve paths against this control's own properties,
            // such as TbViewModels.
            this.DataContext = this;

            this.lbSearching.Content = RentaZoResourceManager.Instance.GetString("Termbase.GUI.CreateTBEntryForm.Searching");
        }

        /// <summary>
        /// Set to entry.Clone() only when a search completes, so it holds the entry as it was
        /// searched rather than later edits.
        /// </summary>
        public TBEntry LastSearchedEntry { get; set; }

        public List<Guid> LastSearchedTBGuids { get; set; }

        /// <summary>
        /// True from the moment a search starts until its RunWorkerCompleted handler runs; an empty
        /// entry never sets it.
        /// </summary>
        public bool IsBusy { get; set; }

        public List<TBViewModel> TbViewModels { get; set; }

        public void Search(TBEntry entry, TBProjectInfoCollection selectedTBs, Language sourceLanguage, Language targetLanguage)
        {
            // The entry counts as empty only when every language item has zero terms; one term in
            // any language is enough to search.
            bool emptyEntry = true;
            foreach (TBItem item in entry.Languages)
            {
                if (item.Terms.Count != 0)
                    emptyEntry = false;
            }
            if (emptyEntry)
            {
                // For an empty entry no worker starts, so LastSearchedEntry and
                // LastSearchedTBGuids keep their old values and SearchFinished is not called.
                this.lbContainer.ItemsSource = null;
                this.tbSearchResult.Text = RentaZoResourceManager.Instance.GetString("Termbase.GUI.CreateTBEntryForm.DuplicatesNotFound");
                this.lbSearching.Visibility = Visibility.Hidden;
                return;
            }

            System.ComponentModel.BackgroundWorker searchingWorker = new System.ComponentModel.BackgroundWorker();
            searchingWorker.DoWork += (object o, System.ComponentModel.DoWorkEventArgs ea) =>
            {
                Guid[] guids = selectedTBs.GetGuids();
                List<TBViewModel> tbs = new List<TBViewModel>();
                bool thereWereHits = false;

                foreach (Guid tbGuid in guids)
                {
                    // This call sits outside the try. If it throws, DoWork stops and the
                    // completion handler still runs, but the list update on the UI thread never
                    // happens.
                    TBProjectInfo projectInfo = selectedTBs.FindTBProjectInfos(tbGuid).Single();
                    TBViewModel currentTb = new TBViewModel(projectInfo, sourceLanguage, targetLanguage);
                    // The view model is added before the MultiTerm skip, so every selected
                    // termbase shows in the list even when it is not searched.
                    tbs.Add(currentTb);

                    if (projectInfo.GlobalInfo.TBType == TBType.MultiTerm)
                        continue; // We cannot even lookup from MultiTerm.

                    try
                    {
                        // A missing language code or a failed lookup lands in the catch below.
                        // That marks only this termbase LookupError, and the loop goes on with the
                        // next one.
                        TBItem srcTermLang = entry.Languages[sourceLanguage.LangCode];
                        TBItem trgTermLang = entry.Languages[targetLanguage.LangCode];

                        // Source terms are matched in the source column and target terms in the
                        // target column; both feed hits into the same view model.
                        searchTB(sourceLanguage, targetLanguage, srcTermLang, tbGuid, true, currentTb);
                        searchTB(sourceLanguage, targetLanguage, trgTermLang, tbGuid, false, currentTb);

                        if (currentTb.Entries.Count != 0)
                            thereWereHits = true;
                    }
                    catch (Exception)
                    {
                        currentTb.State = TBState.LookupError;
                        currentTb.RefreshState();
                    }
                }

                // OrderBy is a stable sort, so termbases with equal Rank keep the order of the
                // selected GUIDs.
                tbs = tbs.OrderBy(a => a.ProjectInfo.Rank).ToList();

                // DoWork runs off the UI thread, so controls are set through Invoke. Invoke blocks
                // the worker until the UI update finishes, which means the list is filled before
                // RunWorkerCompleted fires.
                this.Dispatcher.Invoke(() =>
                {
                    this.lbContainer.ItemsSource = tbs;
                    this.TbViewModels = tbs;
                    if (thereWereHits)
                        this.tbSearchResult.Text = RentaZoResourceManager.Instance.GetString("Termbase.GUI.CreateTBEntryForm.DuplicatesFound");
                    else
                        this.tbSearchResult.Text = RentaZoResourceManager.Instance.GetString("Termbase.GUI.CreateTBEntryForm.DuplicatesNotFound");
                });
            };
            // The handler sets IsBusy and the last-searched snapshot before calling
            // SearchFinished, so the form sees the finished state when it is notified.
            searchingWorker.RunWorkerCompleted += (object o, System.ComponentModel.RunWorkerCompletedEventArgs ea) =>
            {
                this.lbSearching.Visibility = Visibility.Hidden;
                this.spDuplicatesContainer.Visibility = Visibility.Visible;
                this.IsBusy = false;
                LastSearchedEntry = entry.Clone();
                LastSearchedTBGuids = new List<Guid> (selectedTBs.GetGuids());

                createForm.SearchFinished();
            };

            searchingWorker.RunWorkerAsync();

            // These run after RunWorkerAsync. When Search is called on the UI thread, the
            // completion handler is posted to that thread and cannot run before these lines.
            this.lbSearching.Visibility = Visibility.Visible;
            this.spDuplicatesContainer.Visibility = Visibility.Hidden;
            IsBusy = true;
        }

        private void searchTB(
                Language sourceLanguage,
                Language targetLanguage,
                TBItem termLang,
                Guid tbGuid,
                bool searchInSource,
                TBViewModel tbvm)
        {
            ManualTBLookupSettings lookupSettings = new ManualTBLookupSettings();
            // Exactly one side is searched per call: true for searchInSource means the target
            // column is skipped, and false means the reverse.
            lookupSettings.searchInTarget = !searchInSource;
            lookupSettings.exactMatchesOnly = true;
            lookupSettings.srcLangName = sourceLanguage.LangCode;
            lookupSettings.trgLangName = targetLanguage.LangCode;
            ManualTermbaseLookupStatus status = new ManualTermbaseLookupStatus();

            foreach (TBTerm term in termLang.Terms)
            {
                // An empty GUID turns into a null scope instead of a one-item array; each term of
                // the language item is looked up on its own.
                TBHit[] tbHits = ProjectTBManager.Instance.ManualLookup(term.Text, lookupSettings, tbGuid == Guid.Empty ? null : new Guid[] { tbGuid }, ref status);
                // A lookup that processed no termbase is treated as an error. The throw goes up to
                // Search, which marks this termbase LookupError.
                if (status.ProcessedTBs == 0)
                {
                    throw new InvalidOperationException("Error during lookup");
                }
                tbvm.AddHits(tbHits, searchInSource);
            }
        }

        private void ImgMerge_OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            const double noesityIsOn = 1;
            const double noesityIsOff = 0.5;

            // The clicked image's DataContext is the entry row it belongs to.
            var image = sender as Image;
            var tbEntryVm = image.DataContext as TBEntryViewModel;
            tbEntryVm.MergeWithTerm = !tbEntryVm.MergeWithTerm;
            // Opacity 1 shows the entry as marked for merging and 0.5 as not marked.
            image.Opacity = tbEntryVm.MergeWithTerm ? noesityIsOn : noesityIsOff;
        }
    }
}
