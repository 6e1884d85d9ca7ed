/*
 * Backs the termbase picker for one or more package termbases. It turns the two supplied termbase
 * sources into TermbaseItem lists, keeping only those that share a language with the package
 * termbases and sorting them by name. Each list is exposed as a view filtered by SearchKeyword,
 * and changing SearchKeyword re-runs both filters. An initial selection is mapped onto the list
 * items by Guid.
 */
namespace RentaZo.Project.PackageImport.Wizard.TermBases.ImportDialog
{
	using GalaSoft.MvvmLight.CommandWpf;
	using Bridarix.Utils.Utils;
	using RentaZo.Controls.WPF.Common;
	using RentaZo.Termbase.Common;
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Linq;
	using System.Windows.Data;

	internal class ImportTermbaseControlViewModel : ViewModelBase
	{
		private string searchKeyword = string.Empty;
		private readonly IReadOnlyCollection<TermbaseItem> projectTBs;
		private readonly IReadOnlyCollection<TermbaseItem> localOrServerTBs;
		private int selectedTabIndex;
		private TermbaseItem selectedTB;

		public ImportTermbaseControlViewModel(bool isServer, IReadOnlyCollection<PackageTBItemViewModel> packageTBs, 
			Func<IEnumerable<TBGlobalInfo>> initProjectTBs, Func<IEnumerable<TBGlobalInfo>> initLocalOrServerTBs)
		{
			IsServer = isServer;
			// This must be set before the lists are built, because GetCompatibleTBs reads
			// PackageTBLangCodes; a null source yields an empty list.
			PackageTBs = packageTBs ?? throw new ArgumentNullException(nameof(packageTBs));

			projectTBs = GetCompatibleTBs(initProjectTBs?.Invoke())?.ToArray() ?? Array.Empty<TermbaseItem>();
			ProjectTBs = CollectionViewSource.GetDefaultView(projectTBs);
			ProjectTBs.Filter = FilterTBs;

			localOrServerTBs = GetCompatibleTBs(initLocalOrServerTBs?.Invoke())?.ToArray() ?? Array.Empty<TermbaseItem>();
			LocalOrServerTBs = CollectionViewSource.GetDefaultView(localOrServerTBs);
			LocalOrServerTBs.Filter = FilterTBs;

			PropertyChanged += OnPropertyChanged;
		}

		public ImportTermbaseControlViewModel(bool isServer, PackageTBItemViewModel packageTB,
			Func<IEnumerable<TBGlobalInfo>> initProjectTBs, Func<IEnumerable<TBGlobalInfo>> initLocalOrServerTBs, TermbaseItem selectedTB)
			: this(isServer, new[] { packageTB }, initProjectTBs, initLocalOrServerTBs)
		{
			SetSelectedTB(selectedTB);
		}

		public IReadOnlyCollection<PackageTBItemViewModel> PackageTBs { get; }
		/// <summary>
		/// Union of the language codes of all package termbases, without duplicates and rebuilt on
		/// each read.
		/// </summary>
		public IReadOnlyCollection<string> PackageTBLangCodes => PackageTBs.SelectMany(x => x.LanguageCodes).ToHashSet();

		public ICollectionView ProjectTBs { get; }
		public ICollectionView LocalOrServerTBs { get; }

		public int SelectedTabIndex
		{
			get => selectedTabIndex;
			set => Set(ref selectedTabIndex, value);
		}

		public string SearchKeyword
		{
			get => searchKeyword;
			set => Set(ref searchKeyword, value);
		}

		public TermbaseItem SelectedTB
		{
			get => selectedTB;
			set => Set(ref selectedTB, value);
		}

		public bool IsServer { get; }

		private IEnumerable<TermbaseItem> GetCompatibleTBs(IEnumerable<TBGlobalInfo> termBases)
		{
			if (termBases == null)
			{
				return null;
			}

			// Keeps a termbase when any of its languages is a package language: with package codes
			// en-US and de-DE, a termbase holding de-DE and fr-FR stays, while one holding only
			// fr-FR is dropped.
			return termBases.Where(tb => tb.LanguagesAsArray.Intersect(PackageTBLangCodes).Any()).Select(tb => new TermbaseItem(tb.Guid, tb.Name, tb.LanguagesAsArray)).OrderBy(tb => tb.Name);
		}

		private void SetSelectedTB(TermbaseItem selectedTB)
		{
			if (selectedTB == null)
			{
				return;
			}

			// Matching by Guid makes the selection an instance from the lists. The project list is
			// searched first; otherwise the second tab is chosen and the local or server list is
			// searched.
			SelectedTB = projectTBs.SingleOrDefault(x => x.Guid == selectedTB.Guid);
			if (SelectedTB == null)
			{
				SelectedTB = localOrServerTBs.SingleOrDefault(x => x.Guid == selectedTB.Guid);
				SelectedTabIndex = 1;
			}
		}

		private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == nameof(SearchKeyword))
			{
				ProjectTBs.Refresh();
				LocalOrServerTBs.Refresh();
			}
		}

		private bool FilterTBs(object obj)
		{
			if (!(obj is TermbaseItem item))
			{
				return false;
			}

			// Languages holds display names, so the keyword matches language names rather than
			// codes.
			return item.Name.Contains(SearchKeyword, StringComparison.OrdinalIgnoreCase)
				|| item.Languages.Contains(SearchKeyword, StringComparison.OrdinalIgnoreCase);
		}
	}
}
