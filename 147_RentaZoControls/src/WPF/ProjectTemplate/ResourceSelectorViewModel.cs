/*
 * Builds the flat list that the resource selector displays. Each language becomes a
 * LanguageResourcesViewModel, sorted by display name at construction, and when expanded it is
 * followed by row view models that spread its resources over the current column count. ListItems
 * is rebuilt on every read, and it is announced again when the language list changes, when a
 * language is collapsed or expanded, and when Columns changes. Columns is derived from the
 * available width. UpdateContent replaces the languages but keeps each language's collapsed state,
 * and SelectedResourceIds reports the selected ids per language code.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using GalaSoft.MvvmLight.Command;
using RentaZo.Controls.WPF.Common;
using RentaZo.Languages;

namespace RentaZo.Controls.WPF.ProjectTemplate
{
	/// <summary>
	/// WPF viewmodel for the resource selector.
	/// </summary>
	internal class ResourceSelectorViewModel : ViewModelBase
	{
		private ResourceSelectorSelectionMode selectionMode;
		private ResourceSelectorSelectionChangedEventHandler onSelectionChanged;
		private int columns = 1;

		public ResourceSelectorViewModel(ResourceSelectorContentInfo contentInfo, ResourceSelectorSelectionMode selectionMode, ResourceSelectorSelectionChangedEventHandler onSelectionChanged)
		{
			this.selectionMode = selectionMode;
			this.onSelectionChanged = onSelectionChanged;

			this.LanguageResources = new System.Collections.ObjectModel.ObservableCollection<LanguageResourcesViewModel>();
			foreach (ResourceSelectorLanguageInfo resourceLang in contentInfo.LanguageResources.OrderBy(l => new Language(l.LanguageCode).DisplayName))
			{
				var resourceLangViewModel = new LanguageResourcesViewModel(resourceLang, selectionMode, onSelectionChanged);
				this.LanguageResources.Add(resourceLangViewModel);

				resourceLangViewModel.LanguageResourceCollapsedChanged += new LanguageResourcesViewModel.LanguageResourceCollapsedChangedEventHandler(this.OnLanguageCollapsedChanged);
			}
			// This is subscribed after the loop, so the initial Adds raise nothing; each later
			// Clear or Add in UpdateContent raises ListItems.
			this.LanguageResources.CollectionChanged += (s, e) => RaisePropertyChanged("ListItems");
		}

		public void UpdateContent(ResourceSelectorContentInfo contentInfo)
		{
			foreach (LanguageResourcesViewModel resourceLang in this.LanguageResources)
			{
				// Handlers are detached before Clear, so the discarded view models no longer call
				// back into this one.
				resourceLang.LanguageResourceCollapsedChanged -= new LanguageResourcesViewModel.LanguageResourceCollapsedChangedEventHandler(this.OnLanguageCollapsedChanged);
			}
			// Collapsed state is captured by language code before clearing; ToDictionary throws if
			// two languages share a code.
			var langCollapsedDict = LanguageResources.ToDictionary(lr => lr.LanguageCode, lr => lr.Collapsed);

			this.LanguageResources.Clear();
			// Unlike the constructor, this keeps the order given in contentInfo rather than
			// sorting by display name.
			foreach (ResourceSelectorLanguageInfo resourceLang in contentInfo.LanguageResources)
			{
				var resourceLangViewModel = new LanguageResourcesViewModel(resourceLang, selectionMode, onSelectionChanged);
				if (langCollapsedDict.ContainsKey(resourceLangViewModel.LanguageCode))
				{
					resourceLangViewModel.Collapsed = langCollapsedDict[resourceLangViewModel.LanguageCode];
				}
				this.LanguageResources.Add(resourceLangViewModel);

				resourceLangViewModel.LanguageResourceCollapsedChanged += new LanguageResourcesViewModel.LanguageResourceCollapsedChangedEventHandler(this.OnLanguageCollapsedChanged);
			}
		}

		public System.Collections.ObjectModel.ObservableCollection<ViewModelBase> ListItems
		{
			get
			{
				// Columns can be zero or negative for narrow widths, and dividing by it below
				// would fail, so at least one column is used instead.
				int columnCount = Math.Max(1, this.Columns);

				var result = new List<ViewModelBase>();
				foreach (var resourceLang in this.LanguageResources)
				{
					result.Add(resourceLang);
					if (!resourceLang.Collapsed)
					{
						// Example: 7 resources over 3 columns give ceiling(7/3) = 3 rows; 0
						// resources give 0 rows, so only the language header is shown.
						int rowCount = (int)Math.Ceiling(resourceLang.ResourceCount / (decimal)columnCount);
						for (int rowIdx = 0; rowIdx < rowCount; rowIdx++)
						{
							// Resources are dealt out by index modulo rowCount. With 3 rows, row 0
							// gets indices 0, 3 and 6, row 1 gets 1 and 4, and row 2 gets 2 and 5,
							// so each column is filled top to bottom.
							var rowResources = resourceLang.Resources.Where((res, resIdx) => resIdx % rowCount == rowIdx);
							result.Add(new ResourceSelectorRowViewModel(resourceLang, rowResources));
						}
					}
				}
				return new System.Collections.ObjectModel.ObservableCollection<ViewModelBase>(result);
			}
		}

		public System.Collections.ObjectModel.ObservableCollection<LanguageResourcesViewModel> LanguageResources { get; private set; }

		public Dictionary<string, IEnumerable<Guid>> SelectedResourceIds
		{
			get
			{
				// Each value is a deferred LINQ query, so it reflects the selection when it is
				// enumerated, not when the dictionary was built.
				return this.LanguageResources.ToDictionary(
					lr => lr.LanguageCode,
					lr => lr.Resources.Where(r => r.IsSelected).Select(r => r.ResourceId));
			}
		}

		public int Columns
		{
			get { return columns; }
			set
			{
				// Returning early avoids rebuilding ListItems when a width change does not alter
				// the column count.
				if (columns == value) return;
				Set(nameof(Columns), ref columns, value);
				RaisePropertyChanged("ListItems");
			}
		}

		public void OnResourceAreaWidthChanged(int width)
		{
			// 150 units are held back and each column takes 200, and integer division truncates. A
			// width of 750 gives (750-150)/200 = 3 columns, and 300 gives 0, which ListItems
			// treats as 1.
			this.Columns = (width - 150) / 200;
		}

		private void OnLanguageCollapsedChanged()
		{
			RaisePropertyChanged("ListItems");
		}
	}
}
