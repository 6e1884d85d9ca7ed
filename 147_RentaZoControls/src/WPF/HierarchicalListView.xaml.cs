/*
 * A WPF ListView that shows a hierarchy through a GridView. The constructor builds two columns
 * itself, a row-number column and a tree "Name" column, and further columns arrive through the
 * Columns collection. Most state lives in a HierarchicalListViewViewModel reached through
 * DataContext: the constructor binds sort, display mode, items source, column settings and column
 * order to it by path, and the proxy members forward selection and navigation to it. Column layout
 * flows both ways: incoming ColumnSettings and ColumnOrder are applied to the GridView columns,
 * while drags and context-menu toggles write a new ColumnSettings snapshot back. Mouse and
 * keyboard handlers walk the visual tree from the event source to find the clicked item or header,
 * then raise the control's own events.
 */
using GalaSoft.MvvmLight.Command;
using RentaZo.Common;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;


namespace RentaZo.Controls.WPF
{

    public class HierarchicalListView : ListView, INotifyPropertyChanged
    {

        /// <summary>
        /// One menu shared by the GridView and every column header. Its last two items are always a
        /// separator and the reset item, so each column entry is inserted at Count - 2 to stay
        /// above them.
        /// </summary>
        private ContextMenu headerContextMenu;
        /// <summary>
        /// While true, OnSelectionChanged drops every notification. The property setter raises one
        /// synthetic change when this goes back to false.
        /// </summary>
        private bool suspendSelectionChangedNotification = false;
        /// <summary>
        /// The header that currently shows the sort arrow and was widened by 20 for it.
        /// updateSorting compares against it to know which header to restore and which to widen.
        /// </summary>
        private GridViewColumnHeader _sortColumnHeader = null;
        /// <summary>
        /// Set by any Thumb drag inside the control. widthPropertyChangedHandler marks a width
        /// change only while this is true, so onDragCompleted writes settings at most once per
        /// drag.
        /// </summary>
        private bool dragging = false;
        private bool columnWidthChangedDuringDragging = false;
        /// <summary>
        /// True while the control writes ColumnSettings itself, so onColumnSettingsChanged does not
        /// re-apply the snapshot it has just produced.
        /// </summary>
        private bool updatingColumnSettings = false;

        /// <summary>
        /// Commands wrapping the private name-column handlers, assigned at the end of the
        /// constructor. Each converts WPF mouse args into the control's own args and raises the
        /// matching Name column event only when it has subscribers.
        /// </summary>
        public RelayCommand<MouseEventArgs> NameColumnMouseUpCommand { get; private set; }
        public RelayCommand<MouseEventArgs> NameColumnMouseEnterCommand { get; private set; }
        public RelayCommand<MouseEventArgs> NameColumnMouseLeaveCommand { get; private set; }

        /// <summary>
        /// DisplayModeChanged fires from the DisplayMode callback before the selection is cleared.
        /// ColumnVisibilityOrSizeChanged fires after a layout reset, after a context-menu toggle,
        /// and after incoming ColumnSettings are applied, but not after a drag resize.
        /// </summary>
        public event EventHandler DisplayModeChanged;
        public event EventHandler AllLanguageModeChanged;
        public event EventHandler ColumnVisibilityOrSizeChanged;

        /// <summary>
        /// Double-click fires only when an item view model is found under the pointer and the tree
        /// expander was not hit. Item right-click fires for any right-click off a header, with null
        /// data when no item is found.
        /// </summary>
        public event HierarchicalListViewItemDoubleClickDelegate HierarchicalListViewItemDoubleClick;
        public event HierarchicalListViewItemClickDelegate HierarchicalListViewItemRightClick;
        public event HierarchicalListViewHeaderClickDelegate HierarchicalListViewHeaderRightClick;

        /// <summary>
        /// Fires on every Move in the GridView's column collection with all column ids in their new
        /// order. This includes each individual Move made by onColumnOrderChanged.
        /// </summary>
        public event HierarchicalListViewColumnOrderChangedDelegate HierarchicalListViewColumnOrderChanged;
        public event HierarchicalListViewSortPreferenceChangedDelegate HierarchicalListViewSortPreferenceChanged;

        public event HierarchicalListViewMouseDownDelegate NameColumnMouseUp;
        public event HierarchicalListViewMouseDelegate NameColumnMouseEnter;
        public event HierarchicalListViewMouseDelegate NameColumnMouseLeave;

        /// <summary>
        /// Raised last in onResetColumnLayout, after updatingColumnSettings has been cleared.
        /// </summary>
        public event EventHandler HierarchicalListViewLayoutReset;

        #region Dependency properties

        /// <summary>
        /// Defaults to true, which matches GridView's own default. The change callback copies new
        /// values onto the GridView.
        /// </summary>
        public static readonly DependencyProperty AllowsColumnReorderProperty = DependencyProperty.Register
        (
            "AllowsColumnReorder",
            typeof(bool),
            typeof(HierarchicalListView),
            new PropertyMetadata(true, onAllowsColumnReorderChanged)
        );

        public bool AllowsColumnReorder
        {
            get { return (bool)GetValue(AllowsColumnReorderProperty); }
            set { SetValue(AllowsColumnReorderProperty, value); }
        }

        /// <summary>
        /// Does nothing when View is not a GridView, so a value set while another view is in place
        /// is never applied to that view.
        /// </summary>
        private static void onAllowsColumnReorderChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            HierarchicalListView hListView = d as HierarchicalListView;
            if (hListView == null)
            {
                return;
            }

            GridView gridView = hListView.View as GridView;
            if (gridView == null)
            {
                return;
            }

            gridView.AllowsColumnReorder = (bool)e.NewValue;
        }

        /// <summary>
        /// The constructor reads this while it still has its default of true. Later changes go
        /// through the callback, which updates both the GridView menu and each header's menu.
        /// </summary>
        public static readonly DependencyProperty ShowHeaderContextMenuProperty = DependencyProperty.Register
        (
            "ShowHeaderContextMenu",
            typeof(bool),
            typeof(HierarchicalListView),
            new PropertyMetadata(true, onShowHeaderContextMenuChanged)
        );

        public bool ShowHeaderContextMenu
        {
            get { return (bool)GetValue(ShowHeaderContextMenuProperty); }
            set { SetValue(ShowHeaderContextMenuProperty, value); }
        }

        private static void onShowHeaderContextMenuChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            HierarchicalListView hListView = d as HierarchicalListView;
            if (hListView == null)
            {
                return;
            }

            GridView gridView = hListView.View as GridView;
            if (gridView == null)
            {
                return;
            }

            // Both levels are set because headers carry their own ContextMenu. Headers that are
            // not GridViewColumnHeader objects only get the GridView-level menu.
            gridView.ColumnHeaderContextMenu = (bool)e.NewValue ? hListView.headerContextMenu : null;

            foreach (GridViewColumn column in gridView.Columns)
            {
                GridViewColumnHeader header = column.Header as GridViewColumnHeader;
                if (header != null)
                {
                    header.ContextMenu = (bool)e.NewValue ? hListView.headerContextMenu : null;
                }
            }
        }

        /// <summary>
        /// Checked only in the header click handler. Setting SortPropertyName or SortDirection
        /// directly still runs updateSorting.
        /// </summary>
        public static readonly DependencyProperty IsSortingEnabledProperty = DependencyProperty.Register
        (
            "IsSortingEnabled",
            typeof(bool),
            typeof(HierarchicalListView),
            new PropertyMetadata(true)
        );

        public bool IsSortingEnabled
        {
            get { return (bool)GetValue(IsSortingEnabledProperty); }
            set { SetValue(IsSortingEnabledProperty, value); }
        }

        /// <summary>
        /// Defaults to Lavender. The constructor binds it to the view model's BorderVisible,
        /// converted to Lavender or Transparent.
        /// </summary>
        public static readonly DependencyProperty RowItemBorderBrushProperty = DependencyProperty.Register
        (
            "RowItemBorderBrush",
            typeof(Brush),
            typeof(HierarchicalListView),
            new PropertyMetadata(Brushes.Lavender)
        );

        public Brush RowItemBorderBrush
        {
            get { return (Brush)GetValue(RowItemBorderBrushProperty); }
            set { SetValue(RowItemBorderBrushProperty, value); }
        }

        /// <summary>
        /// This class only stores this value. No callback or code here reads it.
        /// </summary>
        public static readonly DependencyProperty ItemIconVisibleProperty = DependencyProperty.Register
        (
            "ItemIconVisible",
            typeof(bool),
            typeof(HierarchicalListView),
            new PropertyMetadata(true)
        );

        public bool ItemIconVisible
        {
            get { return (bool)GetValue(ItemIconVisibleProperty); }
            set { SetValue(ItemIconVisibleProperty, value); }
        }


        /// <summary>
        /// Stored only. No callback or code in this class reads it.
        /// </summary>
        public static readonly DependencyProperty IsExpanderVisibleProperty = DependencyProperty.Register
        (
            "IsExpanderVisible",
            typeof(bool),
            typeof(HierarchicalListView),
            new PropertyMetadata(true)
        );

        public bool IsExpanderVisible
        {
            get { return (bool)GetValue(IsExpanderVisibleProperty); }
            set { SetValue(IsExpanderVisibleProperty, value); }
        }

        /// <summary>
        /// The callback forwards the value to the HierarchicalListViewSelector attached setting.
        /// The Loaded handler applies it again and CleanUp turns it off.
        /// </summary>
        public static readonly DependencyProperty MultiSelectionEnabledProperty = DependencyProperty.Register
        (
            "MultiSelectionEnabled",
            typeof(bool),
            typeof(HierarchicalListView),
            new PropertyMetadata(true, onMultiSelectionEnabledChanged)
        );

        public bool MultiSelectionEnabled
        {
            get { return (bool)GetValue(MultiSelectionEnabledProperty); }
            set { SetValue(MultiSelectionEnabledProperty, value); }
        }

        /// <summary>
        /// Applies the new value to the attached selector on the same object.
        /// </summary>
        private static void onMultiSelectionEnabledChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            HierarchicalListViewSelector.SetEnabled(d, (bool)e.NewValue);
        }

        /// <summary>
        /// Filled by a binding from the name column's ActualWidth, set in the constructor. It
        /// reports the width rather than setting it.
        /// </summary>
        public static readonly DependencyProperty NameColumnWidthProperty = DependencyProperty.Register
        (
            "NameColumnWidth",
            typeof(int),
            typeof(HierarchicalListView),
            new PropertyMetadata(0)
        );

        public int NameColumnWidth
        {
            get { return (int)GetValue(NameColumnWidthProperty); }
            set { SetValue(NameColumnWidthProperty, value); }
        }

        /// <summary>
        /// Pushed onto the name column's FixedWidth whenever it changes.
        /// </summary>
        public static readonly DependencyProperty NameColumnFixedWidthProperty = DependencyProperty.Register
        (
            "NameColumnFixedWidth",
            typeof(int),
            typeof(HierarchicalListView),
            new PropertyMetadata(0, onNameColumnFixedWidthChanged)
        );

        public int NameColumnFixedWidth
        {
            get { return (int)GetValue(NameColumnFixedWidthProperty); }
            set { SetValue(NameColumnFixedWidthProperty, value); }
        }

        /// <summary>
        /// Assumes View is a GridView that still holds the "Name" column. First throws if that
        /// column is missing.
        /// </summary>
        private static void onNameColumnFixedWidthChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            HierarchicalListView currentHListView = d as HierarchicalListView;
            if (currentHListView != null)
            {
                GridView gridView = currentHListView.View as GridView;
                // The name column is looked up by its id, since reordering can move it away from
                // index 1, where the constructor adds it. The view must be a GridView.
                HierarchicalListViewColumn nameColumn = gridView.Columns.OfType<HierarchicalListViewColumn>().First(c => c.ColumnId == "Name");
                nameColumn.FixedWidth = (int)e.NewValue;
            }
        }

        /// <summary>
        /// Defaults to true. The callback updates both the column's IsHeaderVisible flag and the
        /// Visibility of the header object the constructor created.
        /// </summary>
        public static readonly DependencyProperty HeaderVisibleProperty = DependencyProperty.Register
        (
            "HeaderVisible",
            typeof(bool),
            typeof(HierarchicalListView),
            new PropertyMetadata(true, onHeaderVisibilityChanged)
        );

        public bool HeaderVisible
        {
            get { return (bool)GetValue(HeaderVisibleProperty); }
            set { SetValue(HeaderVisibleProperty, value); }
        }

        /// <summary>
        /// Finds the name column by id, as the other name-column callbacks do, then collapses or
        /// shows its GridViewColumnHeader.
        /// </summary>
        private static void onHeaderVisibilityChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            HierarchicalListView currentHListView = d as HierarchicalListView;
            if (currentHListView != null)
            {
                GridView gridView = currentHListView.View as GridView;
                HierarchicalListViewColumn nameColumn = gridView.Columns.OfType<HierarchicalListViewColumn>().First(c => c.ColumnId == "Name");
                nameColumn.IsHeaderVisible = (bool)e.NewValue;
                GridViewColumnHeader nameHeader = nameColumn.Header as GridViewColumnHeader;
                nameHeader.Visibility = (bool)e.NewValue ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        /// <summary>
        /// The constructor replaces the shared default with a per-instance collection and hooks its
        /// CollectionChanged. A collection assigned later through the setter is not hooked by this
        /// code.
        /// </summary>
        public static readonly DependencyProperty ColumnsProperty = DependencyProperty.Register
        (
            "Columns",
            typeof(ObservableCollection<HierarchicalListViewColumn>),
            typeof(HierarchicalListView),
            new PropertyMetadata(new ObservableCollection<HierarchicalListViewColumn>())
        );

        public ObservableCollection<HierarchicalListViewColumn> Columns
        {
            get { return (ObservableCollection<HierarchicalListViewColumn>)GetValue(ColumnsProperty); }
            set { SetValue(ColumnsProperty, value); }
        }

        /// <summary>
        /// Holds a header Tag, such as "SortableName" for the name column. Both sort properties
        /// share one callback that redraws the arrow.
        /// </summary>
        public static readonly DependencyProperty SortPropertyNameProperty = DependencyProperty.Register
        (
            "SortPropertyName",
            typeof(string),
            typeof(HierarchicalListView),
            new PropertyMetadata(null, onSortPropertyNameOrDirectionChanged)
        );

        public string SortPropertyName
        {
            get { return (string)GetValue(SortPropertyNameProperty); }
            set { SetValue(SortPropertyNameProperty, value); }
        }

        /// <summary>
        /// Defaults to Ascending. The header click handler flips it when the already-sorted header
        /// is clicked again.
        /// </summary>
        public static readonly DependencyProperty SortDirectionProperty = DependencyProperty.Register
        (
            "SortDirection",
            typeof(ListSortDirection),
            typeof(HierarchicalListView),
            new PropertyMetadata(ListSortDirection.Ascending, onSortPropertyNameOrDirectionChanged)
        );

        public ListSortDirection SortDirection
        {
            get { return (ListSortDirection)GetValue(SortDirectionProperty); }
            set { SetValue(SortDirectionProperty, value); }
        }

        /// <summary>
        /// Any change to the sort name or direction redraws the arrow through updateSorting.
        /// </summary>
        private static void onSortPropertyNameOrDirectionChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            HierarchicalListView currentHListView = d as HierarchicalListView;
            if (currentHListView != null)
            {
                currentHListView.updateSorting();
            }
        }

        /// <summary>
        /// Defaults to HierarchicalView and is bound two-way to the view model in the constructor.
        /// </summary>
        public static readonly DependencyProperty DisplayModeProperty = DependencyProperty.Register
        (
            "DisplayMode",
            typeof(HierarchicalListViewDisplayMode),
            typeof(HierarchicalListView),
            new PropertyMetadata(HierarchicalListViewDisplayMode.HierarchicalView, onDisplayModeChanged)
        );

        /// <summary>
        /// Raises DisplayModeChanged first, then clears the whole selection.
        /// </summary>
        private static void onDisplayModeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            HierarchicalListView currentHListView = d as HierarchicalListView;
            if (currentHListView != null)
            {
                if (currentHListView.DisplayModeChanged != null)
                {
                    currentHListView.DisplayModeChanged(currentHListView, EventArgs.Empty);
                }
                // Clears both the ListView and the view model with notifications suspended, so
                // exactly one SelectionChanged follows.
                currentHListView.ClearSelectedItems(null);
            }
        }

        public HierarchicalListViewDisplayMode DisplayMode
        {
            get { return (HierarchicalListViewDisplayMode)GetValue(DisplayModeProperty); }
            set { SetValue(DisplayModeProperty, value); }
        }

        public static readonly DependencyProperty ShowFullPathProperty = DependencyProperty.Register
        (
            "ShowFullPath",
            typeof(bool),
            typeof(HierarchicalListView),
            new PropertyMetadata(false)
        );

        public bool ShowFullPath
        {
            get { return (bool)GetValue(ShowFullPathProperty); }
            set { SetValue(ShowFullPathProperty, value); }
        }

        /// <summary>
        /// Defaults to false. The constructor binds it to the view model's AllLanguageMode, and
        /// each change raises AllLanguageModeChanged.
        /// </summary>
        public static readonly DependencyProperty AllLanguageModeProperty = DependencyProperty.Register
        (
            "AllLanguageMode",
            typeof(bool),
            typeof(HierarchicalListView),
            new PropertyMetadata(false, onAllLanguageModeChanged)
        );

        private static void onAllLanguageModeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            HierarchicalListView currentHListView = d as HierarchicalListView;
            if (currentHListView != null && currentHListView.AllLanguageModeChanged != null)
            {
                currentHListView.AllLanguageModeChanged(currentHListView, EventArgs.Empty);
            }
        }

        public bool AllLanguageMode
        {
            get { return (bool)GetValue(AllLanguageModeProperty); }
            set { SetValue(AllLanguageModeProperty, value); }
        }

        #endregion Dependency properties

        /// <summary>
        /// Handles only added items: a removal or reset has no NewItems and returns at once. Each
        /// new column is appended to the GridView after Row and Name. It also gets a checkable
        /// header-menu item whose visibility follows IsUsedInCurrentView and whose check state
        /// follows IsVisible.
        /// </summary>
        private void onColumnsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Skipped in the designer, where the resource manager below is not used.
            if (DesignerProperties.GetIsInDesignMode(new DependencyObject()))
            {
                return;
            }

            // Assumes the View set in the constructor is still a GridView.
            GridView gridView = this.View as GridView;
            if (e.NewItems == null)
            {
                return;
            }
            foreach (HierarchicalListViewColumn column in e.NewItems)
            {
                gridView.Columns.Add(column);

                // The menu text comes from a resource key built from the column id,
                // "TranslationsTab.HeaderContextMenu." followed by ColumnId.
                MenuItem menuItem = new MenuItem()
                {
                    Header = RentaZoResourceManager.Instance.GetTrickyString(string.Format("TranslationsTab.HeaderContextMenu.{0}", column.ColumnId)),
                    IsCheckable = true,
                };
                // Registered with handledEventsToo, so this handler runs even when the MenuItem
                // has already marked the mouse-up as handled. The handler writes the column
                // settings and raises ColumnVisibilityOrSizeChanged.
                menuItem.AddHandler(MouseUpEvent, new MouseButtonEventHandler(onContextMenuItemMouseUp), true);
                BindingOperations.SetBinding(menuItem, UIElement.VisibilityProperty, new Binding()
                {
                    Source = column,
                    Path = new PropertyPath("IsUsedInCurrentView"),
                    Converter = new BooleanToVisibilityConverter(),
                });
                BindingOperations.SetBinding(menuItem, MenuItem.IsCheckedProperty, new Binding()
                {
                    Source = column,
                    Path = new PropertyPath("IsVisible"),
                });
                // The menu starts as [Separator, Reset]. The row item is inserted at 0, giving
                // [Row, Separator, Reset], and the first added column then goes to index 1: [Row,
                // Col, Separator, Reset].
                headerContextMenu.Items.Insert(headerContextMenu.Items.Count - 2, menuItem);

                // A header given as plain content rather than a GridViewColumnHeader gets no menu
                // of its own.
                if (ShowHeaderContextMenu && column.Header is GridViewColumnHeader)
                {
                    (column.Header as GridViewColumnHeader).ContextMenu = headerContextMenu;
                }
            }
        }

        /// <summary>
        /// Reacts only to Move, which happens on a header drag-reorder and on each Move made by
        /// onColumnOrderChanged. Every column must be a HierarchicalListViewColumn, because each
        /// one is cast to read its ColumnId.
        /// </summary>
        private void onGridViewColumnsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Move)
            {
                var columnIds = (View as GridView).Columns.Select(c => (c as HierarchicalListViewColumn).ColumnId).ToList();
                HierarchicalListViewColumnOrderChanged?.Invoke(this, new HierarchicalListViewColumnOrderChangedEventArgs(columnIds));

                // The view model is told after the event, with its own args instance holding the
                // same id list.
                HierarchicalListViewViewModel hListViewViewModel = this.DataContext as HierarchicalListViewViewModel;
                if (hListViewViewModel != null)
                {
                    hListViewViewModel.OnColumnOrderChanged(new HierarchicalListViewColumnOrderChangedEventArgs(columnIds));
                }
            }
        }

        /// <summary>
        /// A plain flag, not a counter: one false resumes notifications even after nested true
        /// settings. Setting it to false always raises one SelectionChanged with empty added and
        /// removed lists, so callers wrap batch changes in a true/false pair.
        /// </summary>
        public bool SuspendSelectionChangedNotification
        {
            get
            {
                return this.suspendSelectionChangedNotification;
            }
            set
            {
                this.suspendSelectionChangedNotification = value;

                if (!this.suspendSelectionChangedNotification)
                {
                    this.OnSelectionChanged(new SelectionChangedEventArgs(ListView.SelectionChangedEvent, new List<HierarchicalListViewItemViewModelBase>(), new List<HierarchicalListViewItemViewModelBase>()));
                }
            }
        }

        #region ViewModel proxies

        /// <summary>
        /// Each proxy below forwards to the view model. When DataContext is not a
        /// HierarchicalListViewViewModel, the proxy returns null, returns a new empty list, or does
        /// nothing.
        /// </summary>
        public HierarchicalListViewItemViewModelBase CurrentItem
        {
            get
            {
                HierarchicalListViewViewModel hListViewViewModel = this.DataContext as HierarchicalListViewViewModel;
                if (hListViewViewModel != null)
                {
                    return hListViewViewModel.CurrentItem;
                }
                return null;
            }
        }

        public void UpdateCurrentItem(HierarchicalListViewItemViewModelBase currentItemRecommendation)
        {
            HierarchicalListViewViewModel hListViewViewModel = this.DataContext as HierarchicalListViewViewModel;
            if (hListViewViewModel != null)
            {
                hListViewViewModel.UpdateCurrentItem(currentItemRecommendation);
            }
        }

        public IEnumerable<HierarchicalListViewItemViewModelBase> SelectedItems
        {
            get
            {
                HierarchicalListViewViewModel hListViewViewModel = this.DataContext as HierarchicalListViewViewModel;
                if (hListViewViewModel != null)
                {
                    return hListViewViewModel.SelectedItems;
                }
                return new List<HierarchicalListViewItemViewModelBase>();
            }
        }

        /// <summary>
        /// Order: suspend notifications, clear the ListView's own selection, mark the kept item
        /// selected, let the view model clear with the same exception, then resume. Resuming raises
        /// the single notification.
        /// </summary>
        public void ClearSelectedItems(HierarchicalListViewItemViewModelBase clearSelectionExceptThis = null)
        {
            this.SuspendSelectionChangedNotification = true;
            this.UnselectAll();
            if (clearSelectionExceptThis != null)
            {
                clearSelectionExceptThis.IsSelected = true;
            }

            HierarchicalListViewViewModel hListViewViewModel = this.DataContext as HierarchicalListViewViewModel;
            if (hListViewViewModel != null)
            {
                hListViewViewModel.ClearSelectedItems(clearSelectionExceptThis);
            }
            this.SuspendSelectionChangedNotification = false;
        }

        /// <summary>
        /// Notifications are suspended only when a view model exists. Without one nothing happens
        /// and no notification is raised.
        /// </summary>
        public void SelectItemRange(HierarchicalListViewItemViewModelBase item1, HierarchicalListViewItemViewModelBase item2)
        {
            HierarchicalListViewViewModel hListViewViewModel = this.DataContext as HierarchicalListViewViewModel;
            if (hListViewViewModel != null)
            {
                this.SuspendSelectionChangedNotification = true;
                hListViewViewModel.SelectItemRange(item1, item2);
                this.SuspendSelectionChangedNotification = false;
            }
        }

        public IEnumerable<HierarchicalListViewItemViewModelBase> LogicallySelectedItems
        {
            get
            {
                HierarchicalListViewViewModel hListViewViewModel = this.DataContext as HierarchicalListViewViewModel;
                if (hListViewViewModel != null)
                {
                    return hListViewViewModel.LogicallySelectedItems;
                }
                return new List<HierarchicalListViewItemViewModelBase>();
            }
        }

        /// <summary>
        /// A null currentItem is passed through to the view model unchanged.
        /// </summary>
        public HierarchicalListViewItemViewModelBase GetNextVisibleItem(HierarchicalListViewItemViewModelBase currentItem = null)
        {
            HierarchicalListViewViewModel hListViewViewModel = this.DataContext as HierarchicalListViewViewModel;
            if (hListViewViewModel != null)
            {
                return hListViewViewModel.GetNextVisibleItem(currentItem);
            }
            return null;
        }

        public HierarchicalListViewItemViewModelBase GetPreviousVisibleItem(HierarchicalListViewItemViewModelBase currentItem = null)
        {
            HierarchicalListViewViewModel hListViewViewModel = this.DataContext as HierarchicalListViewViewModel;
            if (hListViewViewModel != null)
            {
                return hListViewViewModel.GetPreviousVisibleItem(currentItem);
            }
            return null;
        }

        #endregion ViewModel proxies

        /// <summary>
        /// Makes every generated row a HierarchicalListViewItem. The style patched in initialize
        /// and the click tree walks both look for this type.
        /// </summary>
        protected override DependencyObject GetContainerForItemOverride()
        {
            return new HierarchicalListViewItem();
        }

        /// <summary>
        /// Order matters here. initialize must run first because it replaces Resources, and the
        /// cell and arrow templates are read from it. The menu must exist before the headers
        /// reference it. View must be set before the Columns collection is assigned, because
        /// onColumnsCollectionChanged reads the GridView from View.
        /// </summary>
        public HierarchicalListView()
        {
            initialize();

            GridView hListGridView = new GridView();

            #region header context menu

            headerContextMenu = new ContextMenu();
            // The separator and reset item form the fixed tail that all column entries are
            // inserted above.
            headerContextMenu.Items.Add(new Separator());

            MenuItem resetMenuItem = new MenuItem()
            {
                Header = DesignerProperties.GetIsInDesignMode(new DependencyObject()) ? string.Empty : RentaZoResourceManager.Instance.GetTrickyString("TranslationsTab.HeaderContextMenu.ResetColumnLayout"),
            };
            resetMenuItem.Click += onResetColumnLayout;
            headerContextMenu.Items.Add(resetMenuItem);

            #endregion header context menu

            #region Row column

            // The row-number column sits at index 0, is 30 wide and starts collapsed. Its Tag
            // "RowNumber" is skipped by both updateSorting and the header click handler, so it
            // never sorts.
            HierarchicalListViewColumn rowColumn = new HierarchicalListViewColumn()
            {
                ColumnId = "Row",
                Header = new GridViewColumnHeader()
                {
                    Content = DesignerProperties.GetIsInDesignMode(new DependencyObject()) ? string.Empty : RentaZoResourceManager.Instance.GetTrickyString("NoColumn.Header"),
                    Tag = "RowNumber",
                    ContextMenu = ShowHeaderContextMenu ? headerContextMenu : null,
                    ToolTip = DesignerProperties.GetIsInDesignMode(new DependencyObject()) ? string.Empty : RentaZoResourceManager.Instance.GetTrickyString("NoColumn.Tooltip"),
                },
                CellTemplate = this.Resources["RowColumnDataTemplate"] as DataTemplate,
                InitialWidth = 30.0,
                InitialVisibility = Visibility.Collapsed,
            };

            // IsUsedInCurrentView follows the view model's DisplayMode through the converter. The
            // column's menu item is bound to the same flag, so they appear together.
            setBindingForElement(rowColumn, HierarchicalListViewColumn.IsUsedInCurrentViewProperty, "DisplayMode", new DisplayModeToBooleanConverter());
           
            hListGridView.Columns.Add(rowColumn);

            // The menu text comes from a fixed resource key; the format call has no placeholder,
            // so the column id does not change it.
            MenuItem rowColumnMenuItem = new MenuItem()
            {
                Header = DesignerProperties.GetIsInDesignMode(new DependencyObject()) ? string.Empty : RentaZoResourceManager.Instance.GetTrickyString(string.Format("TranslationsTab.HeaderContextMenu.No", rowColumn.ColumnId)),
                IsCheckable = true,
            };
            rowColumnMenuItem.AddHandler(MouseUpEvent, new MouseButtonEventHandler(onContextMenuItemMouseUp), true);
            BindingOperations.SetBinding(rowColumnMenuItem, UIElement.VisibilityProperty, new Binding()
            {
                Source = rowColumn,
                Path = new PropertyPath("IsUsedInCurrentView"),
                Converter = new BooleanToVisibilityConverter(),
            });
            BindingOperations.SetBinding(rowColumnMenuItem, MenuItem.IsCheckedProperty, new Binding()
            {
                Source = rowColumn,
                Path = new PropertyPath("IsVisible"),
            });
            // The menu holds only [Separator, Reset] at this point, so the row item goes to index
            // 0.
            headerContextMenu.Items.Insert(headerContextMenu.Items.Count - 2, rowColumnMenuItem);

            #endregion Row column

            #region name column

            // The tree column uses the "SortableName" Tag and a 20 minimum width. Unlike the other
            // columns, it gets no menu item, so it cannot be toggled from the header menu.
            HierarchicalListViewColumn nameColumn = new HierarchicalListViewColumn()
            {
                ColumnId = "Name",
                Header = new GridViewColumnHeader()
                {
                    Content = DesignerProperties.GetIsInDesignMode(new DependencyObject()) ? string.Empty : RentaZoResourceManager.Instance.GetTrickyString("NameColumn.Header"),
                    Tag = "SortableName",
                    ContextMenu = ShowHeaderContextMenu ? headerContextMenu : null,
                    ToolTip = DesignerProperties.GetIsInDesignMode(new DependencyObject()) ? string.Empty : RentaZoResourceManager.Instance.GetTrickyString("NameColumn.Header"),
                },
                CellTemplate = this.Resources["TreeColumnDataTemplate"] as DataTemplate,
                MinWidth = 20.0,
            };

            // SetBinding replaces the Content and ToolTip values set in the initializer. Both are
            // resolved against the header's DataContext.
            setBindingForElement(nameColumn.Header as GridViewColumnHeader, ContentControl.ContentProperty, "NameColumnContent");
            setBindingForElement(nameColumn.Header as GridViewColumnHeader, FrameworkElement.ToolTipProperty, "NameColumnTooltip");
            setBindingForElement(nameColumn, HierarchicalListViewColumn.InitialWidthProperty, "NameColumnInitialWidth");
            // One-way from the column to this control, so NameColumnWidth always reflects the
            // rendered width.
            BindingOperations.SetBinding(this, NameColumnWidthProperty, new Binding()
            {
                Source = nameColumn,
                Path = new PropertyPath("ActualWidth"),
            });

            // Row is at index 0 and Name at index 1. Columns added through Columns follow them.
            hListGridView.Columns.Add(nameColumn);

            #endregion name column

            #region general GridView properties

            // Two-way, so a header click that changes these properties writes the new sort choice
            // back to the view model.
            setBindingForElement(this, SortPropertyNameProperty, "SortPropertyName", bindingMode: BindingMode.TwoWay);
            setBindingForElement(this, SortDirectionProperty, "SortDirection", bindingMode: BindingMode.TwoWay);
            setBindingForElement(this, AllLanguageModeProperty, "AllLanguageMode");

            // At this point ShowHeaderContextMenu still holds its default of true. Later changes
            // are handled by onShowHeaderContextMenuChanged.
            if (ShowHeaderContextMenu)
            {
                hListGridView.ColumnHeaderContextMenu = headerContextMenu;
            }

            this.View = hListGridView;

            // Hooked after Row and Name are added, and only Move actions are acted on anyway.
            hListGridView.Columns.CollectionChanged += new NotifyCollectionChangedEventHandler(this.onGridViewColumnsChanged);

            // A per-instance collection, so instances do not share the metadata default. Its
            // handler mirrors each added column into the GridView and the menu.
            ObservableCollection<HierarchicalListViewColumn> columns = new ObservableCollection<HierarchicalListViewColumn>();
            columns.CollectionChanged += new NotifyCollectionChangedEventHandler(this.onColumnsCollectionChanged);
            this.SetValue(ColumnsProperty, columns);

            #endregion general GridView properties

            #region general ListView properties

            setBindingForElement(this, DisplayModeProperty, "DisplayMode", bindingMode: BindingMode.TwoWay);
            setBindingForElement(this, ShowFullPathProperty, "ShowFullPath", bindingMode: BindingMode.TwoWay);

            // Rows come from the view model's CollectionView, resolved through this control's
            // DataContext.
            setBindingForElement(this, ItemsSourceProperty, "CollectionView");

            setBindingForElement(this, System.Windows.Controls.VirtualizingStackPanel.IsVirtualizingProperty, "IsVirtualizingEnabled");
            setBindingForElement(this, ScrollViewer.IsDeferredScrollingEnabledProperty, "IsDeferredScrolling");

            // BorderVisible true gives a Lavender row border and false gives Transparent.
            setBindingForElement(this, RowItemBorderBrushProperty, "BorderVisible", new GenericBooleanConverter<Brush>(Brushes.Lavender, Brushes.Transparent));

            // Two-way bindings. Incoming values are applied by the change callbacks, and values
            // the control writes flow back to the view model.
            setBindingForElement(this, ColumnSettingsProperty, "ColumnSettings", bindingMode: BindingMode.TwoWay);
            setBindingForElement(this, ColumnOrderProperty, "ColumnOrder", bindingMode: BindingMode.TwoWay);

            // GridViewColumnHeader derives from ButtonBase, so header clicks bubble here. Clicks
            // from other buttons also arrive and are filtered by the handler.
            this.AddHandler(ButtonBase.ClickEvent, new RoutedEventHandler(this.gridViewColumnHeaderClickedHandler));
            // handledEventsToo lets the control see drags of column grippers even when the Thumb
            // events are already marked handled.
            this.AddHandler(Thumb.DragStartedEvent, new DragStartedEventHandler(onDragStarted), true);
            this.AddHandler(Thumb.DragCompletedEvent, new DragCompletedEventHandler(onDragCompleted), true);

            // Recycling virtualization reuses item containers, so ContainerFromItem can return
            // null for rows that are scrolled out of view.
            System.Windows.Controls.VirtualizingPanel.SetIsVirtualizing(this, true);
            System.Windows.Controls.VirtualizingPanel.SetVirtualizationMode(this, VirtualizationMode.Recycling);

            #endregion general ListView properties

            NameColumnMouseUpCommand = new RelayCommand<MouseEventArgs>(onNameColumnMouseUp);
            NameColumnMouseEnterCommand = new RelayCommand<MouseEventArgs>(onNameColumnMouseEnter);
            NameColumnMouseLeaveCommand = new RelayCommand<MouseEventArgs>(onNameColumnMouseLeave);
        }

        /// <summary>
        /// The item data is the DataContext of e.Source, which inside a row template is that row's
        /// view model. The button comes from getChangedMouseButton.
        /// </summary>
        private void onNameColumnMouseUp(MouseEventArgs e)
        {
            if (NameColumnMouseUp != null)
            {
                object nLvMouseEventsContainerItemDataContext = null;

                FrameworkElement senderFrameworkElement = e.Source as FrameworkElement;
                if (senderFrameworkElement != null)
                {
                    nLvMouseEventsContainerItemDataContext = senderFrameworkElement.DataContext;
                }

                MouseButton mouseButton = getChangedMouseButton(e);

                HierarchicalListViewMouseButtonEventArgs hListViewMouseEventArgs = new HierarchicalListViewMouseButtonEventArgs(e.MouseDevice, e.Timestamp, mouseButton);
                hListViewMouseEventArgs.ListViewItemDataContext = nLvMouseEventsContainerItemDataContext;

                NameColumnMouseUp(this, hListViewMouseEventArgs);
            }
        }

        /// <summary>
        /// Like the mouse-up handler, but it carries no button.
        /// </summary>
        private void onNameColumnMouseEnter(MouseEventArgs e)
        {
            if (NameColumnMouseEnter != null)
            {
                object nLvMouseEventsContainerItemDataContext = null;

                FrameworkElement senderFrameworkElement = e.Source as FrameworkElement;
                if (senderFrameworkElement != null)
                {
                    nLvMouseEventsContainerItemDataContext = senderFrameworkElement.DataContext;
                }

                HierarchicalListViewMouseEventArgs hListViewMouseEventArgs = new HierarchicalListViewMouseEventArgs(e.MouseDevice, e.Timestamp);
                hListViewMouseEventArgs.ListViewItemDataContext = nLvMouseEventsContainerItemDataContext;

                NameColumnMouseEnter(this, hListViewMouseEventArgs);
            }
        }

        private void onNameColumnMouseLeave(MouseEventArgs e)
        {
            if (NameColumnMouseLeave != null)
            {
                object nLvMouseEventsContainerItemDataContext = null;

                FrameworkElement senderFrameworkElement = e.Source as FrameworkElement;
                if (senderFrameworkElement != null)
                {
                    nLvMouseEventsContainerItemDataContext = senderFrameworkElement.DataContext;
                }

                HierarchicalListViewMouseEventArgs hListViewMouseEventArgs = new HierarchicalListViewMouseEventArgs(e.MouseDevice, e.Timestamp);
                hListViewMouseEventArgs.ListViewItemDataContext = nLvMouseEventsContainerItemDataContext;

                NameColumnMouseLeave(this, hListViewMouseEventArgs);
            }
        }

        /// <summary>
        /// ColumnSettings is cleared with updatingColumnSettings set, so the callback does not
        /// apply a null snapshot. The new order is Row, Name, then Columns in collection order;
        /// columns [A, B] give [Row, Name, A, B]. Setting ColumnOrder reorders the GridView columns
        /// through its callback.
        /// </summary>
        private void onResetColumnLayout(object sender, RoutedEventArgs e)
        {
            updatingColumnSettings = true;

            ColumnSettings = null;

            List<string> columnOrder = new List<string>() { "Row", "Name" };
            columnOrder.AddRange(Columns.Select(c => c.ColumnId));
            ColumnOrder = columnOrder;

            // The attached resize behaviour, when present, restores the column widths.
            if (ResizeBehaviour != null)
            {
                ResizeBehaviour.ResetColumnLayout();
            }

            // Raised while updatingColumnSettings is still true. The reset event follows once the
            // flag is cleared.
            if (ColumnVisibilityOrSizeChanged != null)
            {
                ColumnVisibilityOrSizeChanged(this, EventArgs.Empty);
            }

            updatingColumnSettings = false;
            HierarchicalListViewLayoutReset?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Loads the resource dictionary from its pack URI. It then adds a GotFocus EventSetter to
        /// the item style, so every row's focus goes to HierarchicalListViewItem_GotFocus.
        /// </summary>
        private void initialize()
        {
            #region This is necessary, to use the classes defined in a ResourceDictionary defined in a referenced project in the code behind
            this.Resources = new ResourceDictionary();
            this.Resources.Source = new Uri("/RentaZo.Controls;component/WPF/HierarchicalListView/HierarchicalListViewResources.xaml", UriKind.RelativeOrAbsolute);
            foreach (System.Collections.DictionaryEntry resource in this.Resources)
            {
                // Compares the key's text form, which matches a string key or a Type key whose
                // full name is this text.
                if (resource.Key.ToString() == "RentaZo.Controls.WPF.HierarchicalListViewItem")
                {
                    Style listViewItemStyle = resource.Value as Style;
                    if (listViewItemStyle == null)
                    {
                        break;
                    }

                    listViewItemStyle.Setters.Add(new EventSetter(GotFocusEvent, new RoutedEventHandler(HierarchicalListViewItem_GotFocus)));

                    break;
                }
            }
            #endregion
        }

        /// <summary>
        /// The binding has no Source, so its path resolves against the target element's
        /// DataContext. For this control, that is the view model.
        /// </summary>
        private void setBindingForElement(DependencyObject element, DependencyProperty bindingTarget, string bindingPropertyName, IValueConverter converter = null, BindingMode bindingMode = BindingMode.Default, object converterParameter = null)
        {
            Binding theBinding = new Binding(bindingPropertyName)
            {
                Converter = converter,
                Mode = bindingMode,
                ConverterParameter = converterParameter
            };

            BindingOperations.SetBinding(element, bindingTarget, theBinding);
        }

        /// <summary>
        /// Only moves the arrow template and adjusts column widths; ordering the rows is left to
        /// whatever consumes SortPropertyName. An empty name or "RowNumber" returns early and
        /// leaves any current arrow in place.
        /// </summary>
        private void updateSorting()
        {
            if (string.IsNullOrWhiteSpace(SortPropertyName) || SortPropertyName == "RowNumber")
            {
                return;
            }

            GridViewColumnHeader sortColumnHeader = null;

            GridView gridView = View as GridView;
            // Finds the first header whose Tag equals the sort name. The cast in the loop assumes
            // every column is a HierarchicalListViewColumn.
            foreach (HierarchicalListViewColumn column in gridView.Columns)
            {
                GridViewColumnHeader columnHeader = column.Header as GridViewColumnHeader;
                if (columnHeader != null && columnHeader.Tag as string == SortPropertyName)
                {
                    sortColumnHeader = columnHeader;
                    break;
                }
            }

            // With no matching header, or a header not attached to a column, the current arrow is
            // removed and its 20 extra width taken back.
            if (sortColumnHeader == null || sortColumnHeader.Column == null)
            {
                if (this._sortColumnHeader != null)
                {
                    this._sortColumnHeader.Column.HeaderTemplate = null;

                    this._sortColumnHeader.Column.Width = Math.Max(0, this._sortColumnHeader.ActualWidth - 20);
                }
                return;
            }

            // When the sort header changes, the old one is narrowed by 20, floored at 0, and the
            // new one widened by 20 for the arrow. A 100-wide header becomes 120, then returns to
            // 100 when sorting moves elsewhere.
            if (this._sortColumnHeader != sortColumnHeader)
            {
                // removing the arrow from the previous sort column
                if (this._sortColumnHeader != null)
                {
                    this._sortColumnHeader.Column.HeaderTemplate = null;

                    this._sortColumnHeader.Column.Width = Math.Max(0, this._sortColumnHeader.ActualWidth - 20);

                }

                this._sortColumnHeader = sortColumnHeader;

                this._sortColumnHeader.Column.Width = this._sortColumnHeader.ActualWidth + 20;
            }

            // The arrow template is set on every call, so a direction change alone also updates
            // the icon.
            if (this.SortDirection == ListSortDirection.Ascending)
            {
                this._sortColumnHeader.Column.HeaderTemplate = this.Resources["HeaderArrowUp"] as DataTemplate;
            }
            else
            {
                this._sortColumnHeader.Column.HeaderTemplate = this.Resources["HeaderArrowDown"] as DataTemplate;
            }
        }

        /// <summary>
        /// Clicking the already-sorted header flips the direction. Clicking another header changes
        /// only the name and keeps the direction: from Name Ascending, a click on column X sorts X
        /// Ascending. Each property change runs updateSorting, and the preference event carries the
        /// final tag and direction.
        /// </summary>
        private void gridViewColumnHeaderClickedHandler(object sender, RoutedEventArgs e)
        {
            if (!IsSortingEnabled)
            {
                return;
            }

            GridViewColumnHeader headerClicked = e.OriginalSource as GridViewColumnHeader;
            // A Padding-role header is the filler area past the last column, so clicks on it are
            // ignored.
            if (headerClicked != null && headerClicked.Role != GridViewColumnHeaderRole.Padding)
            {
                string headerClickedTag = headerClicked.Tag as string;
                if (string.IsNullOrWhiteSpace(headerClickedTag) || headerClickedTag == "RowNumber")
                {
                    return;
                }

                if (this.SortPropertyName == headerClickedTag)
                {
                    this.SortDirection = this.SortDirection == ListSortDirection.Ascending ? ListSortDirection.Descending : ListSortDirection.Ascending;
                }
                else
                {
                    this.SetValue(SortPropertyNameProperty, headerClickedTag);
                }

                if (HierarchicalListViewSortPreferenceChanged != null)
                {
                    HierarchicalListViewSortPreferenceChanged.Invoke(this, new HierarchicalListViewSortPreferenceChangedEventArgs(headerClickedTag, this.SortDirection));
                }
            }
        }

        #region PropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion PropertyChanged

        #region elements events handlers

        /// <summary>
        /// dismissToggleButton is true, so a double-click on the tree expander raises no item
        /// event.
        /// </summary>
        protected override void OnMouseDoubleClick(MouseButtonEventArgs e)
        {
            base.OnMouseDoubleClick(e);

            object clickedControlsTag = null;
            HierarchicalListViewItemViewModelBase clickedItemDataContext = null;

            if (getDataContextAndTagForHierarchicalListViewItem(e.OriginalSource as DependencyObject, this, out clickedControlsTag, out clickedItemDataContext, true))
            {
                if (HierarchicalListViewItemDoubleClick != null)
                {
                    HierarchicalListViewItemMouseButtonEventArgs args = new HierarchicalListViewItemMouseButtonEventArgs(e.MouseDevice, e.Timestamp, e.ChangedButton)
                    {
                        ClickedItemDataContext = clickedItemDataContext,
                        ClickedControlsTag = clickedControlsTag,
                    };
                    HierarchicalListViewItemDoubleClick(this, args);
                }
            }
        }

        /// <summary>
        /// A right-click on a header counts as a header click only; otherwise it goes to the item
        /// handler.
        /// </summary>
        protected override void OnMouseRightButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseRightButtonUp(e);

            if (fireHeaderRightClickIfNeeded(e, this))
            {
                return;
            }

            fireItemRightClickIfNeeded(e, this);
        }

        /// <summary>
        /// Walks up to a GridViewColumnHeader whose DataContext is a HierarchicalListViewViewModel.
        /// It returns true when such a header is found, whether or not anyone subscribed.
        /// </summary>
        private bool fireHeaderRightClickIfNeeded(MouseButtonEventArgs e, HierarchicalListView currentHLV)
        {
            object clickedControlsTag = null;
            HierarchicalListViewViewModel hiearchicalListViewDataContext = null;

            if (getDataContextAndTagForGridColumnHeader(e.OriginalSource as DependencyObject, this, out clickedControlsTag, out hiearchicalListViewDataContext))
            {
                if (HierarchicalListViewHeaderRightClick != null)
                {
                    HierarchicalListViewMouseButtonEventArgs args = new HierarchicalListViewMouseButtonEventArgs(e.MouseDevice, e.Timestamp, e.ChangedButton)
                    {
                        HiearchicalListViewDataContext = hiearchicalListViewDataContext,
                        ClickedControlsTag = clickedControlsTag
                    };
                    HierarchicalListViewHeaderRightClick(this, args);
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns true whenever there is a subscriber, with null data and tag when no item view
        /// model lies under the pointer. The tree expander is not skipped here.
        /// </summary>
        private bool fireItemRightClickIfNeeded(MouseButtonEventArgs e, HierarchicalListView currentHLV)
        {
            if (HierarchicalListViewItemRightClick != null)
            {
                object clickedControlsTag = null;
                HierarchicalListViewItemViewModelBase clickedItemDataContext = null;
                if (getDataContextAndTagForHierarchicalListViewItem(e.OriginalSource as DependencyObject, this, out clickedControlsTag, out clickedItemDataContext))
                {
                    HierarchicalListViewItemMouseButtonEventArgs args = new HierarchicalListViewItemMouseButtonEventArgs(e.MouseDevice, e.Timestamp, e.ChangedButton)
                    {
                        ClickedItemDataContext = clickedItemDataContext,
                        ClickedControlsTag = clickedControlsTag
                    };
                    HierarchicalListViewItemRightClick(this, args);
                }
                else
                {
                    HierarchicalListViewItemMouseButtonEventArgs args = new HierarchicalListViewItemMouseButtonEventArgs(e.MouseDevice, e.Timestamp, e.ChangedButton)
                    {
                        ClickedItemDataContext = null,
                        ClickedControlsTag = null
                    };
                    HierarchicalListViewItemRightClick(this, args);
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Acts only while a navigation key is held, so focus gained any other way changes nothing
        /// here. With neither Ctrl nor Shift, the whole selection is cleared. With either modifier,
        /// the range runs from the old current item to the focused one, which must be read before
        /// the current item is updated.
        /// </summary>
        private void HierarchicalListViewItem_GotFocus(object sender, RoutedEventArgs e)
        {
            if (!Keyboard.IsKeyDown(Key.Up) && !Keyboard.IsKeyDown(Key.Down) && !Keyboard.IsKeyDown(Key.PageUp) && !Keyboard.IsKeyDown(Key.PageDown) && !Keyboard.IsKeyDown(Key.Home) && !Keyboard.IsKeyDown(Key.End))
            {
                return;
            }

            HierarchicalListViewItem hLvItem = sender as HierarchicalListViewItem;
            if (hLvItem == null)
            {
                return;
            }
            HierarchicalListViewItemViewModelBase hLvItemViewModel = hLvItem.DataContext as HierarchicalListViewItemViewModelBase;

            if (hLvItemViewModel == null)
            {
                return;
            }

            // keyboard navigation mimicks single selection if no modifier key is pressed
            if ((Keyboard.Modifiers & ModifierKeys.Control) == 0 && (Keyboard.Modifiers & ModifierKeys.Shift) == 0)
            {
                HierarchicalListViewViewModel hListViewViewModel = this.DataContext as HierarchicalListViewViewModel;
                if (hListViewViewModel != null)
                {
                    hListViewViewModel.ClearSelectedItems(null);
                }
            }
            else
            {
                // extending selection
                HierarchicalListViewViewModel hListViewViewModel = this.DataContext as HierarchicalListViewViewModel;
                if (hListViewViewModel != null)
                {
                    hListViewViewModel.SelectItemRange(this.CurrentItem, hLvItemViewModel);
                }
            }

            // updating current item
            UpdateCurrentItem(hLvItemViewModel);
        }

        /// <summary>
        /// Three independent checks run after losing focus, and each acts only when focus has left
        /// the control. Tab alone with a following item moves current to that item. Down with no
        /// following item, or Up with no preceding item, refocuses the current item. Shift keeps
        /// the selection in the arrow cases, and ContainerFromItem is null for a virtualized row,
        /// which leaves focus on the list itself.
        /// </summary>
        protected override void OnLostKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            base.OnLostKeyboardFocus(e);

            bool tabWasPressedOnly = e.KeyboardDevice.IsKeyDown(Key.Tab) && (e.KeyboardDevice.Modifiers == ModifierKeys.None);
            // focusing if needed, i.e. lost focus because of a TAB key press (not because of clicking into another element)
            if (tabWasPressedOnly && !this.IsKeyboardFocusWithin && this.GetNextVisibleItem(this.CurrentItem) != null)
            {
                // focus the list view and set the focus back to the first focusable item
                this.Focus();
                // Keeps only the current item selected before current moves to the next visible
                // item.
                this.ClearSelectedItems(this.CurrentItem);
                this.UpdateCurrentItem(this.GetNextVisibleItem(this.CurrentItem));
                HierarchicalListViewItem hLvItem = this.ItemContainerGenerator.ContainerFromItem(this.CurrentItem) as HierarchicalListViewItem;
                if (hLvItem != null)
                {
                    hLvItem.Focus();
                }
            }
            // moving the focus down inside the HListView if down-arrow was pressed and the focus fell off the HListView
            if (e.KeyboardDevice.IsKeyDown(Key.Down) && !this.IsKeyboardFocusWithin && this.GetNextVisibleItem(this.CurrentItem) == null)
            {
                this.Focus();
                if (!e.KeyboardDevice.IsKeyDown(Key.LeftShift) && !e.KeyboardDevice.IsKeyDown(Key.RightShift))
                {
                    this.ClearSelectedItems(this.CurrentItem);
                }
                this.UpdateCurrentItem(this.CurrentItem);
                HierarchicalListViewItem hLvItem = this.ItemContainerGenerator.ContainerFromItem(this.CurrentItem) as HierarchicalListViewItem;
                if (hLvItem != null)
                {
                    hLvItem.Focus();
                }
            }
            // moving focus up inside the HListView if up-arrow was pressed and the focus fell off the HListView
            if (e.KeyboardDevice.IsKeyDown(Key.Up) && !this.IsKeyboardFocusWithin && this.GetPreviousVisibleItem(this.CurrentItem) == null)
            {
                this.Focus();
                if (!e.KeyboardDevice.IsKeyDown(Key.LeftShift) && !e.KeyboardDevice.IsKeyDown(Key.RightShift))
                {
                    this.ClearSelectedItems(this.CurrentItem);
                }
                this.UpdateCurrentItem(this.CurrentItem);
                HierarchicalListViewItem hLvItem = this.ItemContainerGenerator.ContainerFromItem(this.CurrentItem) as HierarchicalListViewItem;
                if (hLvItem != null)
                {
                    hLvItem.Focus();
                }
            }
        }

        /// <summary>
        /// Reads ItemsControl's non-public _itemsHost field through reflection and expects a
        /// VirtualizingStackPanel there. The offset is linear in the index: scrollable height 1000,
        /// index 25 and 100 items give 250. With zero items, the division yields an infinite or NaN
        /// offset.
        /// </summary>
        public void ScrollToItem(int itemIndex)
        {
            VirtualizingStackPanel itemsHost = (VirtualizingStackPanel)typeof(ItemsControl).InvokeMember("_itemsHost", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.GetField, null, this, null);
            double itemsHostScrollableHeight = itemsHost.ScrollOwner.ScrollableHeight;
            double scrollOffset = itemsHostScrollableHeight * itemIndex / this.Items.Count;
            itemsHost.SetVerticalOffset(scrollOffset);
        }

        /// <summary>
        /// The base routed event is still raised by base.OnSelectionChanged. Both it and this event
        /// are skipped while notifications are suspended.
        /// </summary>
        public new event SelectionChangedEventHandler SelectionChanged; // hide the base class' SelectionChanged by defining the same event with the new modifier

        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            if (this.SuspendSelectionChangedNotification)
            {
                return;
            }

            base.OnSelectionChanged(e);
            if (this.SelectionChanged != null)
            {
                this.SelectionChanged(this, e);
            }
        }

        #endregion elements events handlers

        #region utility stuff

        /// <summary>
        /// Recognizes the tree expander as a ToggleButton named "TreeNodeExpander".
        /// </summary>
        private static bool isTreeNodeExpander(DependencyObject dependencyObject)
        {
            return dependencyObject is ToggleButton && (dependencyObject as ToggleButton).Name == "TreeNodeExpander";
        }

        /// <summary>
        /// Try to determine if the e.OriginalSource is something inside the hierarchical list view, where we are interested in the clicks. Get the corresponding Tag and ViewModel objects, if there are such
        /// </summary>
        private static bool elementWasClickedInHListView<T>(DependencyObject element, HierarchicalListView hListView, out object elementsDataContext, out object elementsTag, Func<DependencyObject, bool> isTreeNodeExpander = null) where T : FrameworkElement
        {
            elementsDataContext = null;
            elementsTag = null;
            FrameworkElement elementsTagContainer = null;

            T elementsDataContainer = default(T);

            // The walk stops at the list view itself or at a null parent, so elements outside the
            // control are never inspected.
            DependencyObject current = element;
            while (current != null && current != hListView)
            {
                // Hitting the expander anywhere on the path aborts and returns false with both
                // outputs cleared.
                if (isTreeNodeExpander != null && isTreeNodeExpander(current))
                {
                    elementsDataContext = null;
                    elementsTag = null;
                    return false;
                }

                // Keeps the nearest FrameworkElement that has a non-null Tag. One with a null Tag
                // is dropped so the search continues upward.
                if (elementsTagContainer == null && current is FrameworkElement)
                {
                    elementsTagContainer = current as FrameworkElement;
                    elementsTag = elementsTagContainer.Tag;
                    if (elementsTag == null)
                    {
                        elementsTagContainer = null;
                    }
                }

                // Every T met overwrites the data context, so the outermost T below the list view
                // wins.
                if (current is T)
                {
                    elementsDataContainer = current as T;
                    elementsDataContext = elementsDataContainer.DataContext;
                }

                // A Run is not a Visual, so the walk steps to its logical parent first. It then
                // moves to that parent's visual parent without inspecting the logical parent
                // itself.
                if (current is Run)
                {
                    current = LogicalTreeHelper.GetParent(current);
                }

                // Any other non-Visual element ends the walk.
                current = current is Visual ? VisualTreeHelper.GetParent(current) : null;

                // continuing until we either find something that looks like what we are looking for, or until we hit the root
            }

            // A T whose DataContext is null counts as not found.
            return elementsDataContext != null;
        }

        /// <summary>
        /// Ignores the walker's result and succeeds only when the found data context is a
        /// HierarchicalListViewItemViewModelBase.
        /// </summary>
        private static bool getDataContextAndTagForHierarchicalListViewItem(DependencyObject element, HierarchicalListView hListView, out object frameworkElementTag, out HierarchicalListViewItemViewModelBase dataContext, bool dismissToggleButton = false)
        {
            object clickedElementsDataContext = null;

            if (dismissToggleButton)
            {
                elementWasClickedInHListView<HierarchicalListViewItem>(element, hListView, out clickedElementsDataContext, out frameworkElementTag, (dependencyObject) => { return isTreeNodeExpander(dependencyObject); });
            }
            else
            {
                elementWasClickedInHListView<HierarchicalListViewItem>(element, hListView, out clickedElementsDataContext, out frameworkElementTag, null);
            }

            dataContext = clickedElementsDataContext as HierarchicalListViewItemViewModelBase;

            return dataContext != null;
        }

        /// <summary>
        /// A header counts only when its DataContext is a HierarchicalListViewViewModel; otherwise
        /// the right-click is treated as an item click.
        /// </summary>
        private static bool getDataContextAndTagForGridColumnHeader(DependencyObject element, HierarchicalListView hListView, out object frameworkElementTag, out HierarchicalListViewViewModel dataContext)
        {
            object clickedElementsDataContext = null;

            elementWasClickedInHListView<GridViewColumnHeader>(element, hListView, out clickedElementsDataContext, out frameworkElementTag, null);
            dataContext = clickedElementsDataContext as HierarchicalListViewViewModel;

            return dataContext != null;
        }

        /// <summary>
        /// Each Loaded hooks width watching on the columns present at that moment and re-enables
        /// the selector. Each Unloaded runs CleanUp, so repeated load/unload cycles pair up.
        /// Columns added after Loaded are not watched until the next load.
        /// </summary>
        protected override void OnInitialized(EventArgs e)
        {
            Loaded += (sender, x) =>
            {
                DependencyPropertyDescriptor dpDescriptor = DependencyPropertyDescriptor.FromProperty(GridViewColumn.WidthProperty, typeof(HierarchicalListViewColumn));
                GridView gridView = View as GridView;
                foreach (GridViewColumn column in gridView.Columns)
                {
                    dpDescriptor.AddValueChanged(column, widthPropertyChangedHandler);
                }
                HierarchicalListViewSelector.SetEnabled(this, this.MultiSelectionEnabled ? true : false);
            };
            Unloaded += HierarchicalListView_Unloaded;

            base.OnInitialized(e);
        }

        /// <summary>
        /// Public, so callers can also detach explicitly. It removes the width watchers added on
        /// Loaded and disables the attached selector.
        /// </summary>
        public void CleanUp()
        {
            DependencyPropertyDescriptor dpDescriptor = DependencyPropertyDescriptor.FromProperty(GridViewColumn.WidthProperty, typeof(HierarchicalListViewColumn));
            GridView gridView = View as GridView;
            foreach (GridViewColumn column in gridView.Columns)
            {
                dpDescriptor.RemoveValueChanged(column, widthPropertyChangedHandler);
            }
            HierarchicalListViewSelector.SetEnabled(this, false);
        }

        private void HierarchicalListView_Unloaded(object sender, RoutedEventArgs e)
        {
            CleanUp();
        }

        /// <summary>
        /// Width changes outside a Thumb drag are ignored here.
        /// </summary>
        private void widthPropertyChangedHandler(object sender, EventArgs eventArgs)
        {
            if (dragging)
            {
                columnWidthChangedDuringDragging = true;
            }
        }
        #endregion utility stuff

        #region public access to ListViewResizeBehavior
        /// <summary>
        /// Null when no resize behaviour is attached, in which case a layout reset skips the width
        /// reset.
        /// </summary>
        public ListViewResizeBehavior ResizeBehaviour
        {
            get
            {
                return GetValue(HierarchicalListViewResizeBehaviour.ListViewResizeBehaviorProperty) as ListViewResizeBehavior;
            }
        }
        #endregion

        #region ColumnSettings property

        /// <summary>
        /// Two-way by default and also bound two-way in the constructor. The control writes new
        /// snapshots back through it.
        /// </summary>
        public static readonly DependencyProperty ColumnSettingsProperty = DependencyProperty
            .Register(
                "ColumnSettings",
                typeof(ObservableCollection<HierarchicalListViewColumnSettings>),
                typeof(HierarchicalListView),
                new FrameworkPropertyMetadata(
                    null,
                    FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                    onColumnSettingsChanged
                 ));

        public ObservableCollection<HierarchicalListViewColumnSettings> ColumnSettings
        {
            get
            {
                return (ObservableCollection<HierarchicalListViewColumnSettings>)GetValue(ColumnSettingsProperty);
            }

            set
            {
                SetValue(ColumnSettingsProperty, value);
            }
        }

        /// <summary>
        /// Skips snapshots the control is writing itself, detected through updatingColumnSettings.
        /// </summary>
        private static void onColumnSettingsChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
        {
            HierarchicalListView hListView = dependencyObject as HierarchicalListView;
            if (hListView != null)
            {
                if (!hListView.updatingColumnSettings)
                {
                    hListView.onColumnSettingsChanged();
                }
            }
        }

        /// <summary>
        /// Only columns in Columns are searched, so Row and Name are never changed here. It writes
        /// a new settings snapshot but does not raise ColumnVisibilityOrSizeChanged.
        /// </summary>
        public void SetColumnsVisibility(List<string> columnIds, bool isVisible)
        {
            foreach (HierarchicalListViewColumn column in this.Columns)
            {
                if (columnIds.Contains(column.ColumnId))
                {
                    column.IsVisible = isVisible;
                }
            }

            updateColumnSettings();
        }

        #endregion

        #region ColumnOrder

        /// <summary>
        /// The callback fires only when a different list instance is assigned. Changing an existing
        /// list in place reorders nothing.
        /// </summary>
        public static readonly DependencyProperty ColumnOrderProperty = DependencyProperty
            .Register(
                "ColumnOrder",
                typeof(List<string>),
                typeof(HierarchicalListView),
                new FrameworkPropertyMetadata(
                    default(List<string>),
                    FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                    onColumnOrderChanged
                 ));

        public List<string> ColumnOrder
        {
            get { return (List<string>)GetValue(ColumnOrderProperty); }
            set { SetValue(ColumnOrderProperty, value); }
        }

        private static void onColumnOrderChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
        {
            HierarchicalListView hListView = dependencyObject as HierarchicalListView;
            if (hListView != null)
            {
                hListView.onColumnOrderChanged();
            }
        }

        #endregion

        #region Handling resize

        private void onDragStarted(object sender, DragStartedEventArgs e)
        {
            dragging = true;
        }

        /// <summary>
        /// Settings are written only if a column width actually changed during the drag. Both flags
        /// are cleared afterwards.
        /// </summary>
        private void onDragCompleted(object sender, DragCompletedEventArgs e)
        {
            if (columnWidthChangedDuringDragging)
            {
                updateColumnSettings();
                columnWidthChangedDuringDragging = false;
            }
            dragging = false;
        }

        #endregion

        #region Handling context menu item

        /// <summary>
        /// Writes a new snapshot of all columns and then tells listeners that visibility or size
        /// changed.
        /// </summary>
        private void onContextMenuItemMouseUp(object sender, MouseButtonEventArgs e)
        {
            updateColumnSettings();

            if (ColumnVisibilityOrSizeChanged != null)
            {
                ColumnVisibilityOrSizeChanged(this, EventArgs.Empty);
            }
        }

        #endregion

        #region private

        /// <summary>
        /// Matches settings to GridView columns by ColumnId, including Row and Name. Unknown ids
        /// are skipped and columns without settings keep their state. SingleOrDefault throws if two
        /// columns share an id. A null collection applies nothing but still raises the event.
        /// </summary>
        private void onColumnSettingsChanged()
        {
            if (ColumnSettings != null)
            {
                foreach (HierarchicalListViewColumnSettings column in ColumnSettings)
                {
                    GridView gridView = View as GridView;
                    HierarchicalListViewColumn matchingColumn = gridView.Columns.Cast<HierarchicalListViewColumn>()
                        .Where(c => c.ColumnId == column.ColumnId).SingleOrDefault();
                    if (matchingColumn != null)
                    {
                        column.Apply(matchingColumn);
                    }
                }
            }

            if (ColumnVisibilityOrSizeChanged != null)
            {
                ColumnVisibilityOrSizeChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Acts only when ColumnOrder has exactly as many entries as there are distinct column ids
        /// and every entry is a known id; otherwise the order is ignored.
        /// </summary>
        private void onColumnOrderChanged()
        {
            GridView gridView = View as GridView;
            HashSet<string> columnIds = new HashSet<string>(gridView.Columns.Select(c => (c as HierarchicalListViewColumn).ColumnId));
            if (ColumnOrder == null || columnIds.Count != ColumnOrder.Count || ColumnOrder.Any(c => !columnIds.Contains(c)))
            {
                return;
            }

            // Places each id at position i in turn. Starting from [Row, Name, A, B] with target
            // [Name, Row, B, A]: Move(1,0) gives [Name, Row, A, B], then Move(3,2) gives [Name,
            // Row, B, A]. Each Move raises ColumnOrderChanged with the intermediate order.
            for (int i = 0; i < ColumnOrder.Count; i++)
            {
                int index = gridView.Columns.IndexOf(gridView.Columns.Single(c => (c as HierarchicalListViewColumn).ColumnId == ColumnOrder[i]));
                if (index != i)
                {
                    gridView.Columns.Move(index, i);
                }
            }
        }

        /// <summary>
        /// Snapshots every GridView column in its current display order. The finally block clears
        /// the guard even if reading a column's settings throws, so later incoming settings are
        /// still applied.
        /// </summary>
        private void updateColumnSettings()
        {
            try
            {
                this.updatingColumnSettings = true;
                this.ColumnSettings = new ObservableCollection<HierarchicalListViewColumnSettings>((View as GridView).Columns.Cast<HierarchicalListViewColumn>().Select(c => c.GetColumnSettings()));
            }
            finally
            {
                this.updatingColumnSettings = false;
            }
        }

        private bool checkIfMouseButtonHasChanged(MouseButtonState mouseButtonState)
        {
            return mouseButtonState == MouseButtonState.Pressed || mouseButtonState == MouseButtonState.Released;
        }

        /// <summary>
        /// A MouseButtonEventArgs supplies its ChangedButton directly. Otherwise the button states
        /// are tested in the order Right, Middle, XButton1, XButton2, and Left is the fallback.
        /// </summary>
        private MouseButton getChangedMouseButton(MouseEventArgs e)
        {
            MouseButton mouseButton = MouseButton.Left;

            MouseButtonEventArgs buttonEventArgs = e as MouseButtonEventArgs;
            if (buttonEventArgs != null)
            {
                return buttonEventArgs.ChangedButton;
            }

            if (checkIfMouseButtonHasChanged(e.RightButton))
            {
                mouseButton = MouseButton.Right;
            }
            else if (checkIfMouseButtonHasChanged(e.MiddleButton))
            {
                mouseButton = MouseButton.Middle;
            }
            else if (checkIfMouseButtonHasChanged(e.XButton1))
            {
                mouseButton = MouseButton.XButton1;
            }
            else if (checkIfMouseButtonHasChanged(e.XButton2))
            {
                mouseButton = MouseButton.XButton2;
            }

            return mouseButton;
        }

        #endregion
    }
}
