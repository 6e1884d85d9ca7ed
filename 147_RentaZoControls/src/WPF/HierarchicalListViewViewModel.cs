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
        private HierarchicalListViewDisplayMode displayMode = HierarchicalListViewDisplayMode.HierarchicalView;
        private string sortPropertyName;
        private ListSortDirection sortDirection;
        private bool showFullPath;
        private bool borderVisible;
        private ObservableCollection<HierarchicalListViewColumnSettings> columnSettings;
        private List<string> columnOrder;

        public HierarchicalListViewViewModel(bool isCheckBoxColumnListed)
        {
            SuspendableObservableCollection = new SuspendableObservableCollection<HierarchicalListViewItemViewModelBase>();
            CollectionView = new ListCollectionView(SuspendableObservableCollection);
        }

        public SuspendableObservableCollection<HierarchicalListViewItemViewModelBase> SuspendableObservableCollection { get; private set; }

        public ListCollectionView CollectionView { get; private set; }

        public bool IsVirtualizingEnabled { get; set; } = true;

        public bool IsDeferredScrolling { get; set; }

        public bool AllLanguageMode { get; set; }

        public HierarchicalListViewDisplayMode DisplayMode
        {
            get { return displayMode; }
            set { Set(ref displayMode, value); }
        }

        public string SortPropertyName
        {
            get { return sortPropertyName; }
            set { Set(ref sortPropertyName, value); }
        }

        public ListSortDirection SortDirection
        {
            get { return sortDirection; }
            set { Set(ref sortDirection, value); }
        }

        public bool ShowFullPath
        {
            get { return showFullPath; }
            set { Set(ref showFullPath, value); }
        }

        public bool BorderVisible
        {
            get { return borderVisible; }
            set { Set(ref borderVisible, value); }
        }

        public ObservableCollection<HierarchicalListViewColumnSettings> ColumnSettings
        {
            get { return columnSettings; }
            set { Set(ref columnSettings, value); }
        }

        public List<string> ColumnOrder
        {
            get { return columnOrder; }
            set { Set(ref columnOrder, value); }
        }

        public virtual void OnColumnOrderChanged(HierarchicalListViewColumnOrderChangedEventArgs e)
        {
            ColumnOrder = e.ColumnOrder;
        }

        #region rows

        /// <summary>Adds the rows at the end, each followed by its shown descendants.</summary>
        public void AddItemRangeRecursively(IEnumerable<HierarchicalListViewItemViewModelBase> items)
        {
            SuspendableObservableCollection.AddRange(items.SelectMany(shownRows).ToList());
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

        /// <summary>The selected rows and every row below a selected one.</summary>
        public IEnumerable<HierarchicalListViewItemViewModelBase> LogicallySelectedItems =>
            SelectedItems.SelectMany(withDescendants).Distinct().ToList();

        private static IEnumerable<HierarchicalListViewItemViewModelBase> withDescendants(HierarchicalListViewItemViewModelBase item) =>
            new[] { item }.Concat(item.GetChildrenList().SelectMany(withDescendants));

        public void ClearSelectedItems(HierarchicalListViewItemViewModelBase clearSelectionExceptThis)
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
