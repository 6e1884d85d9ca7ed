/*
 * Builds the two lists of translation memories that package TMs can be imported into: one of
 * project TMs and one of local or server TMs, both narrowed by a search keyword. The constructor
 * reduces the package TMs to distinct major language pairs. The candidate lists are loaded and
 * filtered for compatibility only when exactly one pair remains. Both collection views share
 * FilterTMs, and a change to SearchKeyword refreshes both through the view model's own
 * PropertyChanged handler. The second constructor runs the first one and then preselects a TM by
 * Guid.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Data;

using Bridarix.Utils.Utils;

using RentaZo.Common;
using RentaZo.Controls.WPF.Common;
using RentaZo.Languages;

using RentaZo.Project.PackageImport.Wizard.TranslationMemories.ImportDialog;
using RentaZo.TranslationMemory.Common;
namespace RentaZo.Project.PackageImport.Wizard.TranslationMemories
{
    internal class ImportTranslationMemoryControlViewModel : ViewModelBase
    {
        /// <summary>
        /// Set only when all package TMs reduce to a single language pair. It stays null otherwise,
        /// which turns IsImportIntoEnabled off.
        /// </summary>
        private readonly LanguagePair languagePair;

        private readonly IReadOnlyCollection<TranslationMemoryItem> projectTMs;
        private readonly IReadOnlyCollection<TranslationMemoryItem> localOrServerTMs;

        public bool IsImportIntoEnabled => languagePair != null;

        private string searchKeyword = string.Empty;

        public ICollectionView ProjectTMs { get; }
        public ICollectionView LocalOrServerTMs { get; }

        private int selectedTabIndex = 0;
        /// <summary>
        /// SetSelectedTM sets this to 1 when the preselected TM is not among the project TMs.
        /// </summary>
        public int SelectedTabIndex { get => selectedTabIndex; set => Set(ref selectedTabIndex, value); }

        /// <summary>
        /// Starts empty, so FilterTMs lets every item through until the user types something.
        /// </summary>
        public string SearchKeyword { get => searchKeyword; set => Set(ref searchKeyword, value); }

        private TranslationMemoryItem selectedTM;
        public TranslationMemoryItem SelectedTM { get => selectedTM; set => Set(ref selectedTM, value); }

        public bool IsServer { get; }

        #region Projekt TM-k

        public ImportTranslationMemoryControlViewModel(
            bool isServer,
            IReadOnlyCollection<PackageTMItemViewModel> packageTMs,
            Func<IEnumerable<ProjectTranslationMemoryItem>> initProjectTMs,
            Func<IEnumerable<TMGlobalInfo>> initLocalOrServerTMs
            )
        {
            this.IsServer = isServer;

            // Codes are first mapped to their major language and then grouped by source and target
            // code, and the first of each group is kept. For example, two package TMs whose codes
            // map to the same major pair give one entry. An empty package list gives none.
            var languagePairs = packageTMs
                .Select(x => new LanguagePair(Language.GetMajorLang(x.SourceLanguageCode), Language.GetMajorLang(x.TargetLanguageCode)))
                .GroupBy(x => new { SourceLanguageCode = x.Source.LangCode, TargetLanguageCode = x.Target.LangCode })
                .Select(x => x.First())
                .ToList();

            // Exactly one pair is required because both compatibility filters compare against a
            // single source and target. Zero or several pairs fall to the else branch, where both
            // lists are empty.
            if (languagePairs.Count == 1)
            {
                this.languagePair = languagePairs.First();

                // A null callback or a null result becomes an empty array. ToArray runs the
                // deferred query once, so the view does not re-query the source.
                this.projectTMs = GetCompatibleProjectTMs(initProjectTMs?.Invoke())
                    ?.ToArray()
                    ?? Array.Empty<ProjectTranslationMemoryItem>();

                this.localOrServerTMs = GetCompatibleTMs(initLocalOrServerTMs?.Invoke())
                    ?.ToArray()
                    ?? Array.Empty<TranslationMemoryItem>();
            }
            else
            {
                this.projectTMs = Array.Empty<TranslationMemoryItem>();
                this.localOrServerTMs = Array.Empty<TranslationMemoryItem>();
            }

            // Both views get the same filter, so one keyword narrows both lists.
            this.ProjectTMs = CollectionViewSource.GetDefaultView(this.projectTMs);
            this.ProjectTMs.Filter = FilterTMs;

            this.LocalOrServerTMs = CollectionViewSource.GetDefaultView(this.localOrServerTMs);
            this.LocalOrServerTMs.Filter = FilterTMs;

            // Subscribed last, so the preselection in the second constructor runs with the handler
            // attached. The handler reacts only to SearchKeyword.
            this.PropertyChanged += OnPropertyChanged;
        }

        #endregion

        #region Kijelölt TM beállítása

        public ImportTranslationMemoryControlViewModel(
            bool isServer,
            PackageTMItemViewModel packageTM,
            Func<IEnumerable<ProjectTranslationMemoryItem>> initProjectTMs,
            Func<IEnumerable<TMGlobalInfo>> initLocalOrServerTMs,
            TranslationMemoryItem selectedTM)
            :
            this(isServer, new[] { packageTM }, initProjectTMs, initLocalOrServerTMs)
        {
            // Runs after the chained constructor, so projectTMs and localOrServerTMs are already
            // filled.
            SetSelectedTM(selectedTM);
        }

        /// <summary>
        /// Only the target language is matched here. Sort order is master-and-primary first, then
        /// master, then primary, then by name. For example, A (master only), B (primary only) and C
        /// (master and primary) come out as C, A, B. The query is deferred until the caller's
        /// ToArray.
        /// </summary>
        private IEnumerable<ProjectTranslationMemoryItem> GetCompatibleProjectTMs(
            IEnumerable<ProjectTranslationMemoryItem> translationMemories)
        {
            if (translationMemories == null)
                return null;

            return translationMemories
            .Where(x => Language.Similar(x.TargetLanguageCode, this.languagePair.Target.LangCode))
            .OrderByDescending(x => x.IsMaster && x.IsPrimary) // Master primer
            .ThenByDescending(x => x.IsMaster)
            .ThenByDescending(x => x.IsPrimary)
            .ThenBy(x => x.Name);
        }

        /// <summary>
        /// Both source and target must be similar to the chosen pair. Matches are projected to
        /// TranslationMemoryItem and sorted by name.
        /// </summary>
        private IEnumerable<TranslationMemoryItem> GetCompatibleTMs(IEnumerable<TMGlobalInfo> translationMemories)
        {
            if (translationMemories == null)
                return null;

            return translationMemories
                .Where(x => Language.Similar(x.LangCodePair.SourceLangCode, this.languagePair.Source.LangCode)
                         && Language.Similar(x.LangCodePair.TargetLangCode, this.languagePair.Target.LangCode))
                .Select(x => new TranslationMemoryItem(x.Guid, x.Name, x.LanguagePair.Source.LangCode, x.LanguagePair.Target.LangCode))
                .OrderBy(x => x.Name)
                .ToArray();
        }

        /// <summary>
        /// Matches by Guid. SingleOrDefault throws if a list holds two items with the same Guid.
        /// </summary>
        private void SetSelectedTM(TranslationMemoryItem selectedTM)
        {
            if (selectedTM == null)
                return;

            this.SelectedTM = projectTMs.SingleOrDefault(x => x.Guid == selectedTM.Guid);
            if (this.SelectedTM == null)
            {
                // The tab switches to 1 whenever no project TM matches, even if this lookup also
                // finds nothing and leaves SelectedTM null.
                this.SelectedTM = localOrServerTMs.SingleOrDefault(x => x.Guid == selectedTM.Guid);

                SelectedTabIndex = 1; // Hahó, mert csak a mindenki ablakban keresgél
            }
        }

        #endregion

        #region Szűrés

        /// <summary>
        /// Rejects anything that is not a TranslationMemoryItem. Otherwise it does a
        /// case-insensitive ordinal substring match, so "legal" matches "Legal Data TM".
        /// </summary>
        private bool FilterTMs(object obj)
        {
            if (!(obj is TranslationMemoryItem item))
                return false;

            return item.Name.Contains(SearchKeyword, StringComparison.OrdinalIgnoreCase);
        }

        #endregion

        /// <summary>
        /// The filter reads SearchKeyword only when it is called, so both views must be refreshed
        /// by hand after the keyword changes.
        /// </summary>
        private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(this.SearchKeyword):
                    ProjectTMs.Refresh();
                    LocalOrServerTMs.Refresh();
                    break;
            }
        }
    }
}
