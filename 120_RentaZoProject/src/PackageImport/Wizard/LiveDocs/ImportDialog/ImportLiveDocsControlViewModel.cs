/*
 * Holds the shared list and search state for choosing a target LiveDocs: a filtered view of
 * project LiveDocs, another of local or server ones, a tab index, a keyword and the selected item.
 * At construction each source factory runs once, and its output is reduced to entries whose
 * languages overlap the package's or that have no languages, then sorted by name. Changing
 * SearchKeyword refreshes both views through this model's own PropertyChanged handler. The
 * single-package constructor also preselects an entry by Guid and switches to the second tab when
 * the entry is not among the project ones.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Data;
using Bridarix.Utils.Utils;
using RentaZo.Controls.WPF.Common;
using RentaZo.Project.PackageImport.Models.Package;
using RentaZo.ReferenceDocuments.Common;

namespace RentaZo.Project.PackageImport.Wizard.LiveDocs.ImportDialog
{
	internal class ImportLiveDocsControlViewModel : ViewModelBase
	{
		private readonly IReadOnlyCollection<LiveDocsItem> projectLDs;

		private readonly IReadOnlyCollection<LiveDocsItem> localOrServerLDs;

		private int selectedTabIndex;

		private string searchKeyword = string.Empty;

		private LiveDocsItem selectedLD;

		public IReadOnlyCollection<PackageLDItemViewModel> PackageLDs { get; }

		/// <summary>
		/// A new set is built on every read, including once per candidate inside GetCompatibleLDs.
		/// </summary>
		public IReadOnlyCollection<string> PackageLDLangCodes
			=> PackageLDs
			.SelectMany(x => x.LanguageCodes)
			.ToHashSet();

		public ICollectionView ProjectLDs { get; }

		public ICollectionView LocalOrServerLDs { get; }

		public int SelectedTabIndex
		{
			get => selectedTabIndex;
			set => Set(ref selectedTabIndex, value, nameof(SelectedTabIndex));
		}

		public string SearchKeyword
		{
			get => searchKeyword;
			set => Set(ref searchKeyword, value, nameof(SearchKeyword));
		}

		public LiveDocsItem SelectedLD
		{
			get => selectedLD;
			set => Set(ref selectedLD, value, nameof(SelectedLD));
		}

		public bool IsServer { get; }

		public ImportLiveDocsControlViewModel(
			bool isServer,
			IReadOnlyCollection<PackageLDItemViewModel> packageLDs,
			Func<IEnumerable<CorpusInfo>> initProjectLDs,
			Func<IEnumerable<CorpusInfo>> initLocalOrServerLDs)
		{
			IsServer = isServer;

			this.PackageLDs = packageLDs ?? throw new ArgumentNullException(nameof(packageLDs));

			// A null factory or a null result gives an empty array; ToArray fixes the list the
			// view filters.
			this.projectLDs = GetCompatibleLDs(initProjectLDs?.Invoke())?.ToArray()
				?? Array.Empty<LiveDocsItem>();
			ProjectLDs = CollectionViewSource.GetDefaultView(this.projectLDs);
			ProjectLDs.Filter = this.FilterLDs;

			this.localOrServerLDs = GetCompatibleLDs(initLocalOrServerLDs?.Invoke())?.ToArray()
				?? Array.Empty<LiveDocsItem>();
			LocalOrServerLDs = CollectionViewSource.GetDefaultView(this.localOrServerLDs);
			LocalOrServerLDs.Filter = this.FilterLDs;

			// Listening to its own changes keeps the filter refresh inside this class.
			PropertyChanged += this.OnPropertyChanged;
		}

		public ImportLiveDocsControlViewModel(
			bool isServer,
			PackageLDItemViewModel packageLD,
			Func<IEnumerable<CorpusInfo>> initProjectLDs,
			Func<IEnumerable<CorpusInfo>> initLocalOrServerLDs,
			LiveDocsItem selectedLD)
			: this(isServer, new[] { packageLD }, initProjectLDs, initLocalOrServerLDs)
		{
			this.SetSelectedLD(selectedLD);
		}

		private IEnumerable<LiveDocsItem> GetCompatibleLDs(IEnumerable<CorpusInfo> liveDocs)
		{
			if (liveDocs == null)
			{
				return null;
			}

			// Entries with no languages are kept. For example, with package languages {en, de}, an
			// entry with {fr} is dropped and one with {de, fr} is kept.
			return liveDocs.
				Where(ld => ld.Languages.Count == 0
					|| ld.Languages.Intersect(this.PackageLDLangCodes).Any())
				.Select(ld => new LiveDocsItem(ld.Guid, ld.Name, ld.Languages))
				.OrderBy(ld => ld.Name);
		}

		private void SetSelectedLD(LiveDocsItem selectedLD)
		{
			if (selectedLD == null)
			{
				return;
			}

			// Check if it's in projectLDs
			SelectedLD = this.projectLDs.SingleOrDefault(x => x.Guid == selectedLD.Guid);
			// SingleOrDefault throws if two entries share the Guid. When the entry is in neither
			// list, SelectedLD ends null while the tab still moves to 1.
			if (SelectedLD == null)
			{
				SelectedLD = this.localOrServerLDs.SingleOrDefault(x => x.Guid == selectedLD.Guid);
				SelectedTabIndex = 1;
			}
		}

		private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == nameof(SearchKeyword))
			{
				ProjectLDs.Refresh();
				LocalOrServerLDs.Refresh();
			}
		}

		private bool FilterLDs(object obj)
		{
			// Matches case-insensitively against the name or the joined language display names; an
			// empty keyword matches every item.
			return obj is LiveDocsItem item && (item.Name.Contains(SearchKeyword, StringComparison.OrdinalIgnoreCase)
				|| item.Languages.Contains(SearchKeyword, StringComparison.OrdinalIgnoreCase));
		}
	}
}
