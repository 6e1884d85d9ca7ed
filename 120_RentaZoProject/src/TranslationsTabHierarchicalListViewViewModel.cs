using GalaSoft.MvvmLight.Command;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using RentaZo.Controls.WPF;
using RentaZo.Common.FreeTextSearchLogic.Parse;
using RentaZo.Controls.WPF.Common.FreeTextSearchControl;
using RentaZo.Controls.WPF.Common;
using System.ComponentModel;
using System.Collections.ObjectModel;
using RentaZo.Common;
using System.Windows.Threading;
using RentaZo.Common.Model;
using RentaZo.CoreStructures;
using RentaZo.Controls.Application.UserSettings;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Project.TranslationsTab.Details;

namespace RentaZo.Project
{
	/// <summary>
	/// Almost an abstract class for HierarchicalListViewViewModels used on the Translations list.
	/// </summary>
	internal abstract class TranslationsTabHierarchicalListViewViewModel : HierarchicalListViewViewModel, IDisposable
	{
		#region Data
		private string searchingFor = string.Empty;
		protected ObservableCollection<SortBoxItem> sortBoxItems = new ObservableCollection<SortBoxItem>();
		protected FreeTextSearchModule searchModule;
		protected bool detailsAreVisible;
		protected bool groupDocumentsInAllLangView;
		protected bool showStructure;
		protected bool showPackages;

		protected DetailsViewModel detailsViewModel = new DetailsViewModel();
		#endregion


		#region Construction
		public TranslationsTabHierarchicalListViewViewModel() : base(true)
		{
			SearchBoxViewModel = new SearchBoxViewModel();
			SearchBoxViewModel.StartSearchCommand = new RelayCommand<SearchBoxControl.SearchFinishedDelegate>(onStartToSearch);
			SearchBoxViewModel.CancelSearchCommand = new RelayCommand(onCancelSearch);

			ChangeSortDirectionCommand = new RelayCommand(onChangeSortDirection);
		}
		#endregion


		#region Public commands
		/// <summary>
		/// Command to change the sort direction between ascending and descending.
		/// </summary>
		public RelayCommand ChangeSortDirectionCommand { get; private set; }

		/// <summary>
		/// The view model of the free text search box.
		/// </summary>
		public SearchBoxViewModel SearchBoxViewModel { get; private set; }
		#endregion


		#region Abstracts
		public abstract void OnCurrentTargetLangChanged(bool reInit);
		protected abstract void OnGroupDocumentsInAllLangViewChanged();
		#endregion


		#region Details
		public event EventHandler DetailsVisibilityChanged;

		public bool DetailsAreVisible
		{
			get { return detailsAreVisible; }
			set
			{
				detailsAreVisible = value;
				RaisePropertyChanged("DetailsAreVisible");
				// The setting is saved before listeners are told, so handlers see it already
				// persisted.
				SaveDetailsVisibility();
				if (DetailsVisibilityChanged != null)
					DetailsVisibilityChanged(this, EventArgs.Empty);
			}
		}

		public bool GroupDocumentsInAllLangView
		{
			get { return groupDocumentsInAllLangView; }
			set
			{
				groupDocumentsInAllLangView = value;
				// An empty name notifies every property, because grouping affects several
				// visibility bindings at once.
				RaisePropertyChanged(string.Empty);
				OnGroupDocumentsInAllLangViewChanged();
				SaveGroupDocumentsState();
			}
		}

		public bool ShowStructure
		{
			get { return showStructure; }
			set
			{
				showStructure = value;
				RaisePropertyChanged("ShowStructure");
				SaveDisplayMode();
				OnShowStructureChanged();
			}
		}

		protected virtual bool ProjectContainsPackages { get { return false; } }

		public bool ShowPackages
		{
			// Returns true only if the project also has packages. A saved true value stays hidden
			// in projects without packages.
			get { return showPackages && ProjectContainsPackages; }
			set
			{
				showPackages = value;
				RaisePropertyChanged("ShowPackages");
				SaveDisplayMode();
				OnShowPackagesChanged();
			}
		}

		public virtual bool ShowFullPathButtonIsVisible
		{
			get { return true; }
		}
	
		public virtual bool ShowAssignmentColumnsButtonIsVisible
		{
			get { return false; }
		}

		public virtual bool ThereAreUserAssignments
		{
			// Any subclass that can make ShowAssignmentColumnsButtonIsVisible true must override
			// this property. The base version always throws.
			get { throw new ApplicationException("Inherited class have to override this property if the property ShowAssignmentColumnsButtonIsVisible can be true."); }
		}

		public virtual Visibility GroupDocumentsButtonIsVisible
		{
			get
			{
				// we show this button only we are in all language view and not in hierarchical mode
				if (!AllLanguageMode || DisplayMode == HierarchicalListViewDisplayMode.FilterView)
					return Visibility.Collapsed;

				return Visibility.Visible;
			}
		}

		protected virtual void OnShowStructureChanged()
		{
			// Either toggle being on is enough to switch to the hierarchical view. The flat list
			// is used again only when both toggles are off.
			if (ShowStructure && DisplayMode != HierarchicalListViewDisplayMode.HierarchicalView)
			{
				DisplayMode = HierarchicalListViewDisplayMode.HierarchicalView;
				return;
			}

			// Search mode is never changed here. Only the hierarchical view falls back to the flat
			// list.
			if (!ShowStructure && !ShowPackages && DisplayMode == HierarchicalListViewDisplayMode.HierarchicalView)
			{
				DisplayMode = HierarchicalListViewDisplayMode.FlatView;
				return;
			}
		}

		/// <summary>
		/// This mirrors OnShowStructureChanged, so the two toggles share the same rule for when the
		/// view stays hierarchical.
		/// </summary>
		protected virtual void OnShowPackagesChanged()
		{
			if (ShowPackages && DisplayMode != HierarchicalListViewDisplayMode.HierarchicalView)
			{
				DisplayMode = HierarchicalListViewDisplayMode.HierarchicalView;
				return;
			}

			if (!ShowStructure && !ShowPackages && DisplayMode == HierarchicalListViewDisplayMode.HierarchicalView)
			{
				DisplayMode = HierarchicalListViewDisplayMode.FlatView;
				return;
			}
		}

		protected virtual void SaveDetailsVisibility()
		{
		}

		protected virtual void SaveGroupDocumentsState()
		{
		}
		#endregion


		#region FreeTextSearch
		/// <summary>
		/// The text what we are searching for.
		/// </summary>
		public string SearchingFor { get { return searchingFor; } }
		/// <summary>
		/// The visibility of the <see cref="SearchingFor"/> label. Shows the user that the current mode is search.
		/// </summary>
		public Visibility SearchingForIsVisible
		{
			get
			{
				return DisplayMode == HierarchicalListViewDisplayMode.FilterView ? Visibility.Visible : Visibility.Collapsed;
			}
		}
		/// <summary>
		/// The visibility of the <see cref="ShowStructure"/> toggle button.
		/// </summary>
		public Visibility ShowStructureButtonIsVisible
		{
			get
			{
				return (DisplayMode != HierarchicalListViewDisplayMode.FilterView) ? Visibility.Visible : Visibility.Collapsed;
			}
		}

		public virtual Visibility ShowPackagesButtonIsVisible
		{
			get
			{
				return (DisplayMode != HierarchicalListViewDisplayMode.FilterView) ? Visibility.Visible : Visibility.Collapsed;
			}
		}
		#endregion


		#region Details
		/// <summary>
		/// The <c>DetailsViewModel</c> which is the basis of the DetailsTree populated in respect of the selected item of the translationsList.
		/// </summary>
		public DetailsViewModel DetailsViewModel
		{
			get { return detailsViewModel; }
			set
			{
				detailsViewModel = value;
				RaisePropertyChanged("DetailsViewModel");
			}
		}
		#endregion


		#region OVERRIDE
		protected override void OnShowFullPathChanged()
		{
			base.OnShowFullPathChanged();

			// A search that is active and not empty is run again when the full-path option
			// changes.
			if (DisplayMode == HierarchicalListViewDisplayMode.FilterView && !string.IsNullOrEmpty(SearchBoxViewModel.SearchBoxController.GetText()))
				SetViewModelFilterPredicate(GetFilterPredicate());
			// Full path and the tree views rule each other out. Turning them off through the
			// setters saves that choice and may switch the view back to the flat list.
			if (ShowFullPath && DisplayMode != HierarchicalListViewDisplayMode.FilterView)
			{
				this.ShowStructure = false;
				this.ShowPackages = false;
			}
		}
		#endregion


		#region Private methods

		#region FreeTextSearch
		private void updateSearchRelatedControls(bool searchFinished)
		{
			if (!searchFinished)
			{
				this.searchingFor = string.Format(RentaZoResourceManager.Instance.GetTrickyString("TranslationsTabHierarchicalListView.SearchingForLabel.Text", null), SearchBoxViewModel.SearchBoxController.GetText());
			}
			else
			{
				this.searchingFor = string.Format(RentaZoResourceManager.Instance.GetTrickyString("TranslationsTabHierarchicalListView.FinishedSearchingForLabel.Text", null), SearchBoxViewModel.SearchBoxController.GetText());
			}
			RaisePropertyChanged("SearchingFor");
			RaisePropertyChanged("SearchingForIsVisible");
			RaisePropertyChanged("ShowStructureButtonIsVisible");
			RaisePropertyChanged("ShowPackagesButtonIsVisible");
			// All of these visibilities depend on DisplayMode, which changes when a search is
			// applied or cleared.
			RaisePropertyChanged("GroupDocumentsButtonIsVisible");
		}


		private void onStartToSearch(SearchBoxControl.SearchFinishedDelegate searchFinishedCallback)
		{
			// search without search expression
			if (DisplayMode != HierarchicalListViewDisplayMode.FilterView && string.IsNullOrEmpty(SearchBoxViewModel.SearchBoxController.GetText()))
			{
				searchFinishedCallback(true);
				return;
			}

			updateSearchRelatedControls(false);
			// Here we should wait for the render. The <c>Dispatcher.Invoke</c> call below runs after all of the the actual GUI rendering.
			System.Windows.Application.Current.Dispatcher.Invoke(DispatcherPriority.Background, new Action(delegate { }));
			SetViewModelFilterPredicate(GetFilterPredicate());
			// The label changes to its finished text only after the filter predicate has been
			// applied.
			updateSearchRelatedControls(true);
			searchFinishedCallback(true);
		}

		private void onCancelSearch()
		{
			if (DisplayMode == HierarchicalListViewDisplayMode.FilterView)
			{
				// A null predicate removes the filter. The label is set to its finished text from
				// the current search box text.
				SetViewModelFilterPredicate(null);
				updateSearchRelatedControls(true);
			}
		}

		protected abstract Predicate<object> GetFilterPredicate();
		#endregion


		public ObservableCollection<SortBoxItem> SortBoxItems
		{
			get { return sortBoxItems; }
		}


		/// <summary>
		/// Changes the <see cref="HierarchicalListViewViewModelBase.SortDirection"/> property of the underlying <c>ListCollectionView</c>.
		/// </summary>
		private void onChangeSortDirection()
		{
			// Toggles between the two directions. Starting from any value other than Ascending
			// gives Ascending.
			base.SortDirection = (base.SortDirection == ListSortDirection.Ascending) ? ListSortDirection.Descending : ListSortDirection.Ascending;
		}


		/// <summary>
		/// Gets the statistical information about the selected items: calculates the sums of the chosen statistical measures
		/// if documents and folders are selected.
		/// </summary>
		/// <param name="foldersCount">The number of folders included in the selection.</param>
		/// <param name="documentsCount">The number of documents included in the selection.</param>
		/// <param name="size">The sum of the sizes of the documents and divisions included in the selection in the currently selected unit (see <see cref="ProgressCalculationMode"/>).</param>
		/// <param name="progressT">The sum of the translated segments of the documents and divisions included in the selection in percentage (0-100).</param>
		/// <param name="progressR1">The sum of the R1 segments of the documents and divisions included in the selection in percentage (0-100).</param>
		/// <param name="progressR2">The sum of the R2 segments of the documents and divisions included in the selection in percentage (0-100).</param>
		public void GetStatisticsForSelectedItems(out int foldersCount, out int documentsCount, out float? size, out int progressT, out int progressR1, out int progressR2)
		{
			// we make a HashSet containing all the folders and documents what we have to count when summing the statistical values
			// we need the hashsets in order not to compute a data more than once
			// there can be cases when we select a folder, and then one of its descendant: in this case this descendant would be added again as it is not the direct child of the folder
			HashSet<HierarchicalListViewItemViewModelBase> effectiveItems = new HashSet<HierarchicalListViewItemViewModelBase>();
			HashSet<HierarchicalListViewItemViewModelBase> effectiveFolders = new HashSet<HierarchicalListViewItemViewModelBase>();
			foreach (HierarchicalListViewItemViewModelBase item in this.SelectedItems)
			{
				getSelfAndDescendants(item, effectiveItems, effectiveFolders);
			}

			size = 0;
			progressT = 0;
			progressR1 = 0;
			progressR2 = 0;

			int segsAll = 0;
			int segsConfirmed = 0;
			int segsR1 = 0;
			int segsR2 = 0;

			// we have to iterate & even reinterate the collection of effective items: as counting folders what are processed before documents their descendants are not counted
			// we collect the divisions and files here
			List<DocumentInfo> allDocs = new List<DocumentInfo>();
			// Division view models are excluded here and only whole documents are listed. The list
			// is used again below to drop divisions whose whole document is already counted.
			foreach (HierarchicalListViewItemViewModelBase effItem in effectiveItems)
			{
				// Local documents that are not document divisions:
				if (effItem is LocalTranslationDocViewModel && !(effItem as LocalTranslationDocViewModel).IsDocumentDivision)
					allDocs.Add((effItem as LocalTranslationDocViewModel).DocInfo.DocumentInfo);

				// Grouped local documents:
				if (effItem is LocalGroupedTranslationDocViewModel)
					allDocs.AddRange((effItem as LocalGroupedTranslationDocViewModel).DocInfos.Select(d => d.DocumentInfo));

				// Server documents:
				if (effItem is ServerTranslationDocViewModel && !(effItem as ServerTranslationDocViewModel).IsDocumentDivision)
					allDocs.Add((effItem as ServerTranslationDocViewModel).DocInfo.DocumentInfo);

				// Grouped server documents:
				if (effItem is ServerGroupedTranslationDocViewModel)
					allDocs.AddRange((effItem as ServerGroupedTranslationDocViewModel).DocInfos.Select(d => d.DocumentInfo));
				}
			// Each document in a grouped item counts separately, so one selected group can add
			// several documents.
			documentsCount = allDocs.Count;
			// Nested folders count too. Selecting a folder that has two subfolders gives 3.
			foldersCount = effectiveFolders.Count;

			// the statistics should be derived from the actual documents.
			List<Tuple<SegmentCounts, DocumentAnalyzedSize>> allStats = new List<Tuple<SegmentCounts, DocumentAnalyzedSize>>();
			// Division branches are tested before the document branches because of the else-if
			// order. The division checks have to stay first for the two kinds to be told apart.
			foreach (HierarchicalListViewItemViewModelBase effItem in effectiveItems)
			{
				// Local divisions
				if (effItem is LocalTranslationDocDivisionViewModel)
				{
					LocalTranslationDocDivisionViewModel docDivision = effItem as LocalTranslationDocDivisionViewModel;
					// A division adds its own numbers only when its parent document is not already
					// in the totals. Otherwise its segments would be counted twice.
					if (!allDocs.Contains(docDivision.DocInfo.DocumentInfo))
						allStats.Add(new Tuple<SegmentCounts, DocumentAnalyzedSize>(docDivision.DivisionInfo.SegmentStatistics, docDivision.DivisionInfo.AnalyzedSize));
				}
				// Local documents
				else if (effItem is LocalTranslationDocViewModel)
				{
					LocalTranslationDocViewModel projectDocument = effItem as LocalTranslationDocViewModel;
					allStats.Add(new Tuple<SegmentCounts, DocumentAnalyzedSize>(projectDocument.DocInfo.DocumentInfo.SegmentStatistics, projectDocument.DocInfo.DocumentInfo.AnalyzedSize));
				}
				// Grouped local documents
				else if (effItem is LocalGroupedTranslationDocViewModel)
				{
					LocalGroupedTranslationDocViewModel groupedDoc = effItem as LocalGroupedTranslationDocViewModel;
					foreach (ProjectTranslationDocumentInfo docInfo in groupedDoc.DocInfos)
						allStats.Add(new Tuple<SegmentCounts, DocumentAnalyzedSize>(docInfo.DocumentInfo.SegmentStatistics, docInfo.DocumentInfo.AnalyzedSize));
				}

				// Server divisions
				if (effItem is ServerTranslationDocDivisionViewModel)
				{
					ServerTranslationDocDivisionViewModel docDivision = effItem as ServerTranslationDocDivisionViewModel;
					if (!allDocs.Contains(docDivision.DocInfo.DocumentInfo))
						allStats.Add(new Tuple<SegmentCounts, DocumentAnalyzedSize>(docDivision.DivisionInfo.SegmentStatistics, docDivision.DivisionInfo.AnalyzedSize));
				}
				// Server documents
				else if (effItem is ServerTranslationDocViewModel)
				{
					ServerTranslationDocViewModel projectDocument = effItem as ServerTranslationDocViewModel;
					allStats.Add(new Tuple<SegmentCounts, DocumentAnalyzedSize>(projectDocument.DocInfo.DocumentInfo.SegmentStatistics, projectDocument.DocInfo.DocumentInfo.AnalyzedSize));
				}
				// Grouped server documents
				else if (effItem is ServerGroupedTranslationDocViewModel)
				{
					ServerGroupedTranslationDocViewModel groupedDoc = effItem as ServerGroupedTranslationDocViewModel;
					foreach (ServerProjectTranslationDocInfo2 docInfo in groupedDoc.DocInfos)
						allStats.Add(new Tuple<SegmentCounts, DocumentAnalyzedSize>(docInfo.DocumentInfo.SegmentStatistics, docInfo.DocumentInfo.AnalyzedSize));
				}
			}

			// The measure is read from the user settings for each entry, so all sums use the same
			// unit for the whole selection.
			foreach (Tuple<SegmentCounts, DocumentAnalyzedSize> stat in allStats)
			{
				switch (UserApplicationData.Instance.ProgressCalculationMode)
				{
					case ProgressCalculationMode.SegmentCounts:
						// Size includes locked segments, but the progress base below leaves them
						// out. For example, 100 segments with 20 locked give size 100 and a base
						// of 80.
						size += stat.Item1.SegmentsAll;
						segsAll += (stat.Item1.SegmentsAll - stat.Item1.SegmentsLocked);
						// The counts are cumulative: confirmed includes reviewer-1 and proofread,
						// and reviewer-1 includes proofread. So progressT >= progressR1 >=
						// progressR2 always holds.
						segsConfirmed += (stat.Item1.SegmentsConfirmed + stat.Item1.SegmentsReviewer1Confirmed + stat.Item1.SegmentsProofread);
						segsR1 += (stat.Item1.SegmentsReviewer1Confirmed + stat.Item1.SegmentsProofread);
						segsR2 += stat.Item1.SegmentsProofread;
						break;
					case ProgressCalculationMode.WordCounts:
						if (UserApplicationData.Instance.UseWeightedCounts)
						{
							// Once one document has no weighted counts, size becomes null and
							// stays null for the rest of the loop, because the "size != null"
							// check fails from then on. A partial sum is never reported.
							if (stat.Item2.WeightedCounts.CountsAvailable && size != null)
								size += stat.Item2.WeightedCounts.Words;
							else
								size = null;
						}
						else
							size += stat.Item1.WordsAll;

						segsAll += (stat.Item1.WordsAll - stat.Item1.WordsLocked);
						segsConfirmed += (stat.Item1.WordsConfirmed + stat.Item1.WordsReviewer1Confirmed + stat.Item1.WordsProofread);
						segsR1 += (stat.Item1.WordsReviewer1Confirmed + stat.Item1.WordsProofread);
						segsR2 += stat.Item1.WordsProofread;
						break;
					case ProgressCalculationMode.CharCounts:
						if (UserApplicationData.Instance.UseWeightedCounts)
						{
							if (stat.Item2.WeightedCounts.CountsAvailable && size != null)
								size += stat.Item2.WeightedCounts.Chars;
							else
								size = null;
						}
						else
							size += stat.Item1.CharsAll;

						segsAll += (stat.Item1.CharsAll - stat.Item1.CharsLocked);
						segsConfirmed += (stat.Item1.CharsConfirmed + stat.Item1.CharsReviewer1Confirmed + stat.Item1.CharsProofread);
						segsR1 += (stat.Item1.CharsReviewer1Confirmed + stat.Item1.CharsProofread);
						segsR2 += stat.Item1.CharsProofread;
						break;
				}
			}

			// The percentages are truncated, not rounded. For example, 199 confirmed of 200 gives
			// 99, and 150 of 200 gives 75.
			if (segsAll > 0)
			{
				progressT = (int)(((double)segsConfirmed / (double)segsAll) * 100);
				progressR1 = (int)(((double)segsR1 / (double)segsAll) * 100);
				progressR2 = (int)(((double)segsR2 / (double)segsAll) * 100);
			}
			else
			{
				// Documents with nothing to translate (zero after removing locked units) count as
				// complete. If nothing at all is selected, the result stays 0.
				if (documentsCount > 0)
				{
					progressT = 100;
					progressR1 = 100;
					progressR2 = 100;
				}
			}
		}


		/// <summary>
		/// Collects the folders, documents, and sets them index into the collections received as parameters.
		/// </summary>
		/// <param name="item">The view model whose descendants we are collecting.</param>
		/// <param name="docs">The HashSet which will contain the hierarchical list view item models that are documents.</param>
		/// <param name="folders">The HashSet which will contain the hierarchical list view item models that are folders.</param>
		private void getSelfAndDescendants(HierarchicalListViewItemViewModelBase item, HashSet<HierarchicalListViewItemViewModelBase> docs, HashSet<HierarchicalListViewItemViewModelBase> folders)
		{
			// An item already collected has had its whole subtree walked, so stopping here keeps
			// overlapping selections from being counted or walked again.
			if (docs.Contains(item) || folders.Contains(item))
				return;

			// Items that are neither documents nor folders are not counted, but their children are
			// still walked.
			if (item is LocalTranslationDocViewModel || item is ServerTranslationDocViewModel ||
				item is LocalGroupedTranslationDocViewModel || item is ServerGroupedTranslationDocViewModel)
			{
				docs.Add(item);
				
			}
			else if (item is LocalTranslationFolderViewModel || item is ServerTranslationFolderViewModel)
				folders.Add(item);

			foreach (HierarchicalListViewItemViewModelBase hlitem in item.GetChildrenList())
				getSelfAndDescendants(hlitem, docs, folders);
		}
		#endregion


		#region IDisposable Members
		/// <summary>
		/// Only the details view model is released. The object stays usable otherwise.
		/// </summary>
		public void Dispose()
		{
			this.detailsViewModel?.Dispose();
		}
		#endregion
	}
}
