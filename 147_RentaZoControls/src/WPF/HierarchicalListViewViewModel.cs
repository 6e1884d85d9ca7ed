using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Data;
using RentaZo.Controls.WPF.Common;

namespace RentaZo.Controls.WPF
{
    /// <summary>
    /// View model of a HierarchicalListView: the tree of rows flattened into SuspendableObservableCollection
    /// (a row's children follow it while it is expanded), shown through CollectionView, with the selection,
    /// the current (focused) row and the view settings the control binds to.
    /// (In no part of the first commit; written from its callers.)
    /// </summary>
    public class HierarchicalListViewViewModel : ViewModelBase
    {
        // The derived lists read and set these directly when they load and store their settings.
        protected HierarchicalListViewDisplayMode displayMode = HierarchicalListViewDisplayMode.HierarchicalView;
        protected string sortPropertyName;
        protected ListSortDirection sortDirection;
        protected bool showFullPath;
        /// <summary>True while LoadPersistedSettings runs, so the Save... methods do not write back what is being loaded.</summary>
        protected bool loadingPersistedSettings;
        private bool borderVisible;
        private ObservableCollection<HierarchicalListViewColumnSettings> columnSettings;
        private List<string> columnOrder;

        public HierarchicalListViewViewModel(bool isCheckBoxColumnListed)
        {
            suspendableObservableCollection = new SuspendableObservableCollection<HierarchicalListViewItemViewModelBase>();
            CollectionView = new ListCollectionView(suspendableObservableCollection);
        }

        /// <summary>The shown rows; the derived lists fill and reorder it directly (the tab controls too, to suspend its notifications).</summary>
        public SuspendableObservableCollection<HierarchicalListViewItemViewModelBase> suspendableObservableCollection;

        public SuspendableObservableCollection<HierarchicalListViewItemViewModelBase> SuspendableObservableCollection => suspendableObservableCollection;

        public ListCollectionView CollectionView { get; private set; }

        public bool IsVirtualizingEnabled { get; set; } = true;

        public bool IsDeferredScrolling { get; set; }

        /// <summary>True when the list shows every target language (no current one); the derived lists set it.</summary>
        protected bool allLanguageMode;

        public bool AllLanguageMode
        {
            get { return allLanguageMode; }
            set { allLanguageMode = value; }
        }

        /// <summary>Builds the rows of a hierarchical view; the derived lists set it before CreateHierarchy.</summary>
        protected IHierarchyCreationStrategy HierarchyCreationStrategy { get; set; }

        /// <summary>The root rows that HierarchyCreationStrategy builds.</summary>
        protected IEnumerable<HierarchicalListViewItemViewModelBase> CreateHierarchy()
        {
            return HierarchyCreationStrategy.CreateTree();
        }

        /// <summary>Raised after DisplayMode changed.</summary>
        public event System.EventHandler DisplayModeChanged;

        public HierarchicalListViewDisplayMode DisplayMode
        {
            get { return displayMode; }
            set
            {
                if (Set(ref displayMode, value))
                {
                    if (displayMode == HierarchicalListViewDisplayMode.FlatView && !string.IsNullOrEmpty(sortPropertyName))
                        SortItemsInFlatView();
                    SaveDisplayMode();
                    DisplayModeChanged?.Invoke(this, System.EventArgs.Empty);
                }
            }
        }

        public string SortPropertyName
        {
            get { return sortPropertyName; }
            set
            {
                if (Set(ref sortPropertyName, value))
                    onSortOrderChanged();
            }
        }

        public ListSortDirection SortDirection
        {
            get { return sortDirection; }
            set
            {
                if (Set(ref sortDirection, value))
                    onSortOrderChanged();
            }
        }

        public bool ShowFullPath
        {
            get { return showFullPath; }
            set
            {
                if (Set(ref showFullPath, value))
                    OnShowFullPathChanged();
            }
        }

        /// <summary>The width the name column starts with (the list view binds to it).</summary>
        public virtual double NameColumnInitialWidth => 250d;

        /// <summary>The name column's header and its tooltip (HierarchicalListView binds them): the control's own header text unless a list says otherwise.</summary>
        public virtual object NameColumnContent => RentaZo.Common.RentaZoResourceManager.Instance.GetTrickyString("NameColumn.Header");

        public virtual object NameColumnTooltip => RentaZo.Common.RentaZoResourceManager.Instance.GetTrickyString("NameColumn.Header");

        /// <summary>Sets the sort property and direction together, so the rows are sorted (and the order stored) once.</summary>
        public void Sort(string propertyName, ListSortDirection direction)
        {
            sortPropertyName = propertyName;
            sortDirection = direction;
            RaisePropertyChanged(nameof(SortPropertyName));
            RaisePropertyChanged(nameof(SortDirection));
            onSortOrderChanged();
        }

        private void onSortOrderChanged()
        {
            if (displayMode == HierarchicalListViewDisplayMode.FlatView && !string.IsNullOrEmpty(sortPropertyName))
                SortItemsInFlatView();
            SaveSortOrder();
        }

        /// <summary>Sorts the rows of the flat list by SortPropertyName and SortDirection. The base has no rows it knows how to order.</summary>
        protected virtual void SortItemsInFlatView()
        {
        }

        /// <summary>Called when ShowFullPath changed; the base stores the display settings.</summary>
        protected virtual void OnShowFullPathChanged()
        {
            SaveDisplayMode();
        }

        // Where the settings are kept belongs to each list; the base keeps none.
        protected virtual void SaveDisplayMode()
        {
        }

        protected virtual void SaveColumnSettings()
        {
        }

        protected virtual void SaveSortOrder()
        {
        }

        protected virtual void SaveColumnOrder(List<string> columnOrder)
        {
        }

        /// <summary>Loads the list's stored settings (display mode, columns, sort order); the base has none.</summary>
        public virtual void LoadPersistedSettings()
        {
        }

        public bool BorderVisible
        {
            get { return borderVisible; }
            set { Set(ref borderVisible, value); }
        }

        public ObservableCollection<HierarchicalListViewColumnSettings> ColumnSettings
        {
            get { return columnSettings; }
            set
            {
                if (Set(ref columnSettings, value))
                    SaveColumnSettings();
            }
        }

        public List<string> ColumnOrder
        {
            get { return columnOrder; }
            set { Set(ref columnOrder, value); }
        }

        public virtual void OnColumnOrderChanged(HierarchicalListViewColumnOrderChangedEventArgs e)
        {
            ColumnOrder = e.ColumnOrder;
            SaveColumnOrder(e.ColumnOrder);
        }

        #region rows

        /// <summary>Adds the rows at the end, each followed by its shown descendants.</summary>
        public void AddItemRangeRecursively(IEnumerable<HierarchicalListViewItemViewModelBase> items)
        {
            SuspendableObservableCollection.AddRange(items.SelectMany(shownRows).ToList());
        }

        /// <summary>
        /// Adds the rows like AddItemRangeRecursively(items), first expanding them down to expansionDepth levels
        /// (1: the given rows themselves, so their children show); deeper rows keep their own state.
        /// </summary>
        public void AddItemRangeRecursively(IEnumerable<HierarchicalListViewItemViewModelBase> items, int expansionDepth)
        {
            var roots = items.ToList();
            foreach (var root in roots)
                expandDownTo(root, expansionDepth);
            AddItemRangeRecursively(roots);
        }

        /// <summary>Gives the row the next number of the Row column (index, then counts on).</summary>
        protected void SetRowNumberForItem(HierarchicalListViewItemViewModelBase item, ref int index)
        {
            item.RowNumber = index++;
        }

        /// <summary>Shows only the rows the predicate accepts (null: every row).</summary>
        protected void SetViewModelFilterPredicate(System.Predicate<object> predicate)
        {
            CollectionView.Filter = predicate;
        }

        private static void expandDownTo(HierarchicalListViewItemViewModelBase item, int depth)
        {
            if (depth < 1)
                return;
            item.IsExpanded = true;
            foreach (var child in item.GetChildrenList())
                expandDownTo(child, depth - 1);
        }

        /// <summary>
        /// Whether sorting orders the rows of a level by their MasterLevelSortKey first (languages, folders, then
        /// documents) and only then by the sort property. On unless a list turns it off.
        /// </summary>
        protected bool masterLevelSortingEnabled = true;

        /// <summary>
        /// The rows ordered by their public property named sortPropertyName (read by reflection; a row without it
        /// counts as null, and nulls come first) in sortDirection; with masterLevelSortingEnabled, by
        /// MasterLevelSortKey (always ascending) before that. Equal rows keep their order. Children are not touched.
        /// </summary>
        public static List<HierarchicalListViewItemViewModelBase> SortItems(IEnumerable<HierarchicalListViewItemViewModelBase> items, bool masterLevelSortingEnabled, string sortPropertyName, ListSortDirection sortDirection)
        {
            var list = items.ToList();
            if (string.IsNullOrEmpty(sortPropertyName) && !masterLevelSortingEnabled)
                return list;
            IOrderedEnumerable<HierarchicalListViewItemViewModelBase> ordered = masterLevelSortingEnabled
                ? list.OrderBy(i => i.MasterLevelSortKey)
                : list.OrderBy(i => 0);
            if (!string.IsNullOrEmpty(sortPropertyName))
            {
                System.Func<HierarchicalListViewItemViewModelBase, object> key = i => i.GetType().GetProperty(sortPropertyName)?.GetValue(i, null);
                ordered = sortDirection == ListSortDirection.Descending
                    ? ordered.ThenByDescending(key, Comparer<object>.Default)
                    : ordered.ThenBy(key, Comparer<object>.Default);
            }
            return ordered.ToList();
        }

        public void ClearItems()
        {
            SuspendableObservableCollection.Clear();
            CurrentItem = null;
        }

        internal void OnItemExpandedChanged(HierarchicalListViewItemViewModelBase item)
        {
            int index = SuspendableObservableCollection.IndexOf(item);
            if (index < 0)
                return;
            // Rows below that are deeper than the item are its shown descendants.
            while (index + 1 < SuspendableObservableCollection.Count && isDescendant(SuspendableObservableCollection[index + 1], item))
                SuspendableObservableCollection.RemoveAt(index + 1);
            if (item.IsExpanded)
            {
                foreach (var row in item.GetChildrenList().SelectMany(shownRows))
                    SuspendableObservableCollection.Insert(++index, row);
            }
        }

        private IEnumerable<HierarchicalListViewItemViewModelBase> shownRows(HierarchicalListViewItemViewModelBase item)
        {
            item.Owner = this;
            yield return item;
            if (item.IsExpanded)
                foreach (var row in item.GetChildrenList().SelectMany(shownRows))
                    yield return row;
        }

        private static bool isDescendant(HierarchicalListViewItemViewModelBase item, HierarchicalListViewItemViewModelBase ancestor)
        {
            for (var p = item.Parent; p != null; p = p.Parent)
                if (p == ancestor)
                    return true;
            return false;
        }

        #endregion

        #region selection and current row

        public HierarchicalListViewItemViewModelBase CurrentItem { get; private set; }

        public void UpdateCurrentItem(HierarchicalListViewItemViewModelBase currentItemRecommendation)
        {
            CurrentItem = currentItemRecommendation;
        }

        public IEnumerable<HierarchicalListViewItemViewModelBase> SelectedItems => SuspendableObservableCollection.Where(i => i.IsSelected).ToList();

        public bool IsSelectedItemsCountEqualsToOne => SuspendableObservableCollection.Count(i => i.IsSelected) == 1;

        /// <summary>Expands or collapses every row of the list (the rows below a collapsed one leave the shown rows).</summary>
        public void SetItemsExpandedState(bool expanded)
        {
            foreach (var root in SuspendableObservableCollection.Where(i => !i.HasParent).ToList())
                setExpandedRecursively(root, expanded);
        }

        private static void setExpandedRecursively(HierarchicalListViewItemViewModelBase item, bool expanded)
        {
            foreach (var child in item.GetChildrenList())
                setExpandedRecursively(child, expanded);
            item.IsExpanded = expanded;
        }

        /// <summary>The selected rows and every row below a selected one.</summary>
        public IEnumerable<HierarchicalListViewItemViewModelBase> LogicallySelectedItems =>
            SelectedItems.SelectMany(withDescendants).Distinct().ToList();

        private static IEnumerable<HierarchicalListViewItemViewModelBase> withDescendants(HierarchicalListViewItemViewModelBase item) =>
            new[] { item }.Concat(item.GetChildrenList().SelectMany(withDescendants));

        public void ClearSelectedItems(HierarchicalListViewItemViewModelBase clearSelectionExceptThis = null)
        {
            foreach (var item in SuspendableObservableCollection)
                item.IsSelected = item == clearSelectionExceptThis;
        }

        public void SelectAllItems()
        {
            foreach (var item in SuspendableObservableCollection)
                item.IsSelected = true;
        }

        /// <summary>Selects the rows from item1 to item2 (either order) as the list shows them.</summary>
        public void SelectItemRange(HierarchicalListViewItemViewModelBase item1, HierarchicalListViewItemViewModelBase item2)
        {
            var rows = CollectionView.Cast<HierarchicalListViewItemViewModelBase>().ToList();
            int a = rows.IndexOf(item1), b = rows.IndexOf(item2);
            if (a < 0) a = b;
            for (int i = System.Math.Min(a, b); i >= 0 && i <= System.Math.Max(a, b); i++)
                rows[i].IsSelected = true;
        }

        public HierarchicalListViewItemViewModelBase GetNextVisibleItem(HierarchicalListViewItemViewModelBase currentItem = null)
        {
            var rows = CollectionView.Cast<HierarchicalListViewItemViewModelBase>().ToList();
            int i = currentItem == null ? -1 : rows.IndexOf(currentItem);
            return i + 1 < rows.Count ? rows[i + 1] : null;
        }

        public HierarchicalListViewItemViewModelBase GetPreviousVisibleItem(HierarchicalListViewItemViewModelBase currentItem = null)
        {
            var rows = CollectionView.Cast<HierarchicalListViewItemViewModelBase>().ToList();
            int i = currentItem == null ? rows.Count : rows.IndexOf(currentItem);
            return i > 0 ? rows[i - 1] : null;
        }

        #endregion
    }
}
