/*
 * Sets up a hierarchical list of import documents, keeps its "Name" column filling the width the
 * other columns leave, and turns list selection into marked items on the view models. The
 * constructor inserts a checkbox column, styles the Name column and hooks the size, load,
 * layout-reset and header-visibility events, each of which ends in recalculateSizeForNameColumn.
 * Load and unload attach and detach the view model's ChangeAnchorToItem request, which is applied
 * by reflection on ListBox. Mouse-up and key-up on the list run handleSelection, and the popup
 * handlers set keyboard focus inside popups by walking their child elements.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using Grid = System.Windows.Controls.Grid; // not RentaZo.Controls.Grid (the old rich text box grid)
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using RentaZo.CommonControls;
using RentaZo.Controls;
using RentaZo.Controls.WPF;
using RentaZo.Controls.WPF.Common;

namespace RentaZo.DocConverterConfiguration
{
    /// <summary>
    /// Interaction logic for ImportDocumentListView.xaml
    /// </summary>
    public partial class ImportDocumentListView : UserControl
    {
        public ImportDocumentListView()
        {
            InitializeComponent();

            // The checkbox column is inserted at index 1, so it sits after whatever column the
            // XAML defines first, and its 24-pixel FixedWidth is counted among the other columns
            // in the Name width calculation.
            var treeColumn = new HierarchicalListViewColumn
                             {
                                 ColumnId = "Checkbox",
                                 CellTemplate = (DataTemplate)Resources["ImportDocumentTreeColumnDataTemplate"],
                                 HeaderTemplate = (DataTemplate)Resources["ImportDocumentTreeHeaderDataTemplate"],
                                 FixedWidth = 24
                             };
            ((GridView)hlvImportDocumentList.View).Columns.Insert(1, treeColumn);
            // Single throws unless exactly one column has the ColumnId "Name"; the same lookup is
            // repeated in recalculateSizeForNameColumn.
            var nameColumn = ((GridView)hlvImportDocumentList.View).Columns.Cast<HierarchicalListViewColumn>().Single(column => column.ColumnId == "Name");
            nameColumn.MinWidth = 200;
            nameColumn.Width = 400;
            ((GridViewColumnHeader)nameColumn.Header).HorizontalContentAlignment = HorizontalAlignment.Left;
            ((GridViewColumnHeader)nameColumn.Header).Padding = new Thickness(7, 3, 0, 3);
            ((GridViewColumnHeader)nameColumn.Header).FontSize = 10;
            ((GridViewColumnHeader)nameColumn.Header).Foreground = Brushes.DimGray;
            nameColumn.CellTemplate = (DataTemplate)Resources["TreeColumnDataTemplate"];

            // Resizing the list, loading it, resetting its layout and showing or hiding any column
            // header all recompute the Name column width.
            hlvImportDocumentList.SizeChanged += importDocumentListView_SizeChanged;
            hlvImportDocumentList.Loaded += importDocumentListView_Loaded;
            hlvImportDocumentList.Unloaded += importDocumentListView_Unloaded;

            hlvImportDocumentList.HierarchicalListViewLayoutReset += resetHierarchicalListViewLayout;

            foreach (HierarchicalListViewColumn column in ((GridView)hlvImportDocumentList.View).Columns)
            {
                // Only columns with a header are excluded from auto-localization and watched for
                // visibility changes.
                if (column.Header != null)
                {
                    ((DependencyObject)column.Header).SetValue(WpfLocalizerSettings.IgnoreInAutoLocalizationProperty, true);

                    ((GridViewColumnHeader)column.Header).IsVisibleChanged += onColumnIsVisibleChanged;
                }
            }

            // we need to localize the controls which are not in a template (so that they cannot use localizable
            // binding)
            if (!WPFDesignHelper.IsDesigning())
            {
                ControlLocalizer.Instance.SetAllWPFTexts(Assembly.GetExecutingAssembly(), this);
            }
        }

        void importDocumentListView_Loaded(object sender, RoutedEventArgs e)
        {
            // The handler is removed before it is added, so a control that is loaded more than
            // once still subscribes only once.
            var listView = sender as HierarchicalListView;
            recalculateSizeForNameColumn(listView);
            (DataContext as ImportDocumentListViewModel).ChangeAnchorToItem -= changeAnchorToGivenItem;
            (DataContext as ImportDocumentListViewModel).ChangeAnchorToItem += changeAnchorToGivenItem;
        }

        /// <summary>
        /// Detaching on unload means the view model's event no longer holds a reference to this
        /// view.
        /// </summary>
        void importDocumentListView_Unloaded(object sender, RoutedEventArgs e)
        {
            var viewModel = DataContext as ImportDocumentListViewModel;
            if (viewModel != null)
                viewModel.ChangeAnchorToItem -= changeAnchorToGivenItem;
        }

        private void changeAnchorToGivenItem(ImportDocumentListItemViewModel itemViewModel)
        {
            // ListBox keeps AnchorItem as a non-public instance property, the item that range
            // selection extends from; if reflection does not find it, the request is silently
            // ignored.
            var anchorProperty = typeof(ListBox).GetProperty("AnchorItem",
                                                             BindingFlags.Instance | BindingFlags.NonPublic);
            if (anchorProperty != null)
                anchorProperty.SetValue(hlvImportDocumentList, itemViewModel, null);
        }

        void importDocumentListView_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            var listView = sender as HierarchicalListView;
            recalculateSizeForNameColumn(listView);
        }

        private void onColumnIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            recalculateSizeForNameColumn(hlvImportDocumentList);
        }

        /// <summary>
        /// The Name column gets all the width not taken by a fixed reserve, a visible vertical
        /// scrollbar and the other visible columns. For a 1000-pixel-wide list with a 17-pixel
        /// scrollbar and other columns of 24, 60, 250 and 240 pixels, the Name column becomes 1000
        /// - 27 - 574 = 399.
        /// </summary>
        void recalculateSizeForNameColumn(HierarchicalListView listView)
        {
            // Before layout the width is 0, and a calculation then would give a negative width.
            if (listView.ActualWidth == 0)
                return;

            const int reserved = 10;

            double usedSpaceByScrollbar = reserved;

            var scrollViewer = findVisualChild<ScrollViewer>(listView);
            if (scrollViewer.ComputedVerticalScrollBarVisibility == Visibility.Visible)
            {
                usedSpaceByScrollbar += SystemParameters.VerticalScrollBarWidth;
            }

            double availableSpace = listView.ActualWidth - usedSpaceByScrollbar;
            double otherColumnsWidths = 0;
            foreach (HierarchicalListViewColumn column in ((GridView)hlvImportDocumentList.View).Columns)
            {
                // Columns hidden or not used in the current view take no space, so their widths
                // are left out.
                if (column.ColumnId != "Name" && column.IsUsedInCurrentView && column.IsVisible)
                    otherColumnsWidths += column.ActualWidth;
            }

            var nameColumn = ((GridView)hlvImportDocumentList.View).Columns.Cast<HierarchicalListViewColumn>().Single(column => column.ColumnId == "Name");

            nameColumn.Width = availableSpace - otherColumnsWidths;
        }

        /// <summary>
        /// Searches depth-first and returns the first descendant of the requested type, checking
        /// each child before going into its children; returns null if there is none.
        /// </summary>
        static childItem findVisualChild<childItem>(DependencyObject obj)
            where childItem : DependencyObject
        {
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(obj); i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(obj, i);
                if (child != null && child is childItem)
                    return (childItem)child;
                childItem childOfChild = findVisualChild<childItem>(child);
                if (childOfChild != null)
                    return childOfChild;
            }
            return null;
        }

        /// <summary>
        /// Restores the default visibility and widths of the three optional columns, then lets the
        /// Name column take what remains.
        /// </summary>
        private void resetHierarchicalListViewLayout(object sender, EventArgs e)
        {
            ExtensionColumn.IsVisible = true;
            ExtensionColumn.Width = 60;
            FilterAndConfigurationColumn.IsVisible = true;
            FilterAndConfigurationColumn.Width = 250;
            ActionAndLanguagesColumn.IsVisible = true;
            ActionAndLanguagesColumn.Width = 240;
            recalculateSizeForNameColumn(hlvImportDocumentList);
        }
       
        /// <summary>
        /// The focus handlers depend on the popup's XAML structure: a Grid whose first child is a
        /// Border holding a StackPanel. Reordering those elements changes which control each
        /// handler reaches.
        /// </summary>
        private void FilterAndConfigurationPopup_Opened(object sender, EventArgs e)
        {
            // Here the TextBox is the second child of the Grid that is the StackPanel's first
            // child.
            var stackPanel = (((sender as Popup).Child as Grid).Children[0] as Border).Child as StackPanel;
            var textBox = (stackPanel.Children[0] as Grid).Children[1] as TextBox;
            textBox.Focus();
        }
        
        private void ActionAndLanguagesPopup_Opened(object sender, EventArgs e)
        {
            var stackPanel = (((sender as Popup).Child as Grid).Children[0] as Border).Child as StackPanel;
            // The second StackPanel child is focused, so whatever comes first in this popup is
            // passed over.
            var radioButton = stackPanel.Children[1] as RadioButton;
            radioButton.Focus();
        }   

        private void ChangeViewPopup_Opened(object sender, EventArgs e)
        {
            var stackPanel = (((sender as Popup).Child as Grid).Children[0] as Border).Child as StackPanel;
            var checkBox = stackPanel.Children[1] as CheckBox;
            checkBox.Focus();
        }   

        private void ChangeActionAndLanguageForSelectedPopup_Opened(object sender, EventArgs e)
        {
            var stackPanel = (((sender as Popup).Child as Grid).Children[0] as Border).Child as StackPanel;
            var radioButton = stackPanel.Children[1] as RadioButton;
            radioButton.Focus();
        }   

        /// <summary>
        /// The command closes the popup that raised it.
        /// </summary>
        private void Popup_OnCloseExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            (sender as Popup).IsOpen = false;
        }

        /// <summary>
        /// Only event triggers from Microsoft.Xaml.Behaviors are handled, and the grid is scrolled
        /// into view only when its background brush converts to the string "#FFDDDDDD".
        /// </summary>
        private void Bring_GridIntoView(object sender, EventArgs e)
        {
            if (sender is Microsoft.Xaml.Behaviors.EventTrigger)
            {
                var grid = (sender as Microsoft.Xaml.Behaviors.EventTrigger).Source as Grid;
                if (grid.Background.ToString() == "#FFDDDDDD")
                {
                    grid.BringIntoView();
                }
            }
        }

        /// <summary>
        /// Runs on button release, after the list has updated SelectedItems for the click.
        /// </summary>
        private void OnListItemMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (sender is HierarchicalListView)
            {
                var listView = sender as HierarchicalListView;
                handleSelection(listView);
            }
        }

        /// <summary>
        /// Key release covers selection changes made with the keyboard, such as arrow keys with
        /// Shift.
        /// </summary>
        private void OnListItemKeyUp(object sender, KeyEventArgs e)
        {
            if (sender is HierarchicalListView)
            {
                var listView = sender as HierarchicalListView;
                handleSelection(listView);
            }
        }

        /// <summary>
        /// Selects the files that should be visually selected (highlighted) in the list view.
        /// The files to be visually selected are the selected files and the lowest ascendant folders of these,
        /// that contain only selected items.
        /// (The files that are highlighted will be the ones that are checked off and will be configured together,
        /// only the others are not included in the configuration process)
        /// </summary>
        /// <param name="listView"> The import document list view. </param>
        private void handleSelection(HierarchicalListView listView)
        {
            // The selection is copied before any item is changed, so the checks below test against
            // the selection as it stood at the start.
            var selectedItems = listView.SelectedItems.ToList();
            foreach (ImportDocumentListItemViewModel root in listView.Items)
            {
                // Every root is cleared first; the fourth argument is true only when nothing is
                // selected (SelectedIndex is -1).
                root.SetIsManuallySelected(false, false, false, listView.SelectedIndex == -1, false, false);
            }
            foreach (ImportDocumentListItemViewModel selected in selectedItems)
            {
                // A selected data item is always marked.
                if (selected.NodeType == NodeTypeEnum.DataItem)
                {
                    selected.SetIsManuallySelected(true, true, true, true, false, false);
                }

                if (selected.NodeType == NodeTypeEnum.Folder)
                {
                    // A collapsed folder is marked as a whole when selected, because its children
                    // cannot be selected one by one.
                    if (!selected.IsExpanded)
                    {
                        selected.SetIsManuallySelected(true, true, true, true, false, false);
                    }
                    else
                    {
                        // An expanded folder is marked only when it has items and none of the
                        // children from GetChildrenList is also selected. With folder A and its
                        // child b both selected, b is marked and A is not. An expanded folder
                        // without items is never marked.
                        if (selected.HasItems)
                        {
                            if (!selected.GetChildrenList().Any(child => selectedItems.Contains(child)))
                            {
                                selected.SetIsManuallySelected(true, true, true, true, false, false);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Turning the mouse wheel while this popup is under the pointer closes it.
        /// </summary>
        private void FilterAndConfigurationPopup_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            var popup = sender as Popup;
            if (popup != null)
            {
                popup.IsOpen = false;
            }
        }
    }
}
