/*
 * Holds the list of TM file names picked for import, together with a helper, and drives the WPF
 * control that shows them in a hierarchical list. The control's constructor inserts a checkbox
 * column, styles the Name column, hooks size, load, data-context and layout-reset events, and
 * localizes texts outside the designer. Load, resize, column visibility changes and layout resets
 * all call one routine, which stretches the Name column to fill the width the other visible
 * columns leave. Mouse and key releases on the list rebuild each item's manual selection state
 * from the list's current selection, in two passes.
 */
using RentaZo.CommonControls;
using RentaZo.Controls;
using RentaZo.Controls.WPF;
using RentaZo.TranslationMemory.GUI.Properties;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace RentaZo.TranslationMemory.GUI.Import
{
  public class ImportTMFilesListModel
  {
    /// <summary>
    /// Public field; TotalCount reads its Count on every call, so removals show up at once.
    /// </summary>
    public List<string> ImportTmFiles;
    public BatchImportWizardTmHelper TmHelper;

    //Tasks to be imported
    public int TotalCount
    {
      get
      {
        return ImportTmFiles.Count;
      }
    }

    public ImportTMFilesListModel(string[] fileNames, BatchImportWizardTmHelper tmHelper)
    {
      // The array is copied into a new list, so later removals leave the caller's array unchanged;
      // duplicate names are kept as separate entries.
      ImportTmFiles = new List<string>();
      foreach (string fileName in fileNames)
        ImportTmFiles.Add(fileName);
      TmHelper = tmHelper;
    }

    public void RemoveSelectedImportTask(string fileName)
    {
      // List.Remove drops only the first matching entry, and a name that is not in the list is
      // ignored.
      ImportTmFiles.Remove(fileName);
    }
  }

  /// <summary>
  /// Interaction logic for ImportTMFilesListView.xaml
  /// </summary>
  public partial class ImportTMFilesListView : UserControl
  {
    public ImportTMFilesListView()
    {
      InitializeComponent();

      // We have to add this column in code behind, as Visual Studio strongly protests when editing a HierarchicalListViewColumn.
      HierarchicalListViewColumn checkBoxColumn =
          new HierarchicalListViewColumn()
          {
            ColumnId = "Checkbox",
            CellTemplate = (DataTemplate)this.Resources["ImportTMFilesTreeColumnDataTemplate"],
            HeaderTemplate = (DataTemplate)this.Resources["ImportTMFilesTreeHeaderDataTemplate"],
            FixedWidth = 24,
          };
      ((GridView)hlvImportTMFilesList.View).Columns.Insert(1, checkBoxColumn);

      // Single throws unless exactly one column has the ColumnId "Name".
      HierarchicalListViewColumn nameColumn = ((GridView)hlvImportTMFilesList.View).Columns.Cast<HierarchicalListViewColumn>().Single(column => column.ColumnId == "Name");
      nameColumn.MinWidth = 200;
      nameColumn.Width = 320;

      ((GridViewColumnHeader)nameColumn.Header).HorizontalContentAlignment = HorizontalAlignment.Left;
      ((GridViewColumnHeader)nameColumn.Header).Padding = new Thickness(7, 3, 0, 3);
      ((GridViewColumnHeader)nameColumn.Header).FontSize = 11;
      ((GridViewColumnHeader)nameColumn.Header).Foreground = Brushes.DimGray;
      nameColumn.CellTemplate = (DataTemplate)this.Resources["TreeColumnDataTemplate"];

      // The size, load and visibility handlers all lead to recalculateSizeForNameColumn, so the
      // Name column keeps filling the remaining width.
      hlvImportTMFilesList.SizeChanged += new SizeChangedEventHandler(importTMFilesListView_SizeChanged);
      hlvImportTMFilesList.Loaded += new RoutedEventHandler(importTMFilesListView_Loaded);
      hlvImportTMFilesList.DataContextChanged += new DependencyPropertyChangedEventHandler(importTMFilesListView_DataContextChanged);
      hlvImportTMFilesList.HierarchicalListViewLayoutReset += new EventHandler(resetHierarchicalListViewLayout);
      foreach (HierarchicalListViewColumn column1 in ((GridView)hlvImportTMFilesList.View).Columns)
      {
        if (column1.Header != null)
        {
          ((DependencyObject)column1.Header).SetValue(WpfLocalizerSettings.IgnoreInAutoLocalizationProperty, true);
          ((GridViewColumnHeader)column1.Header).IsVisibleChanged += new DependencyPropertyChangedEventHandler(onColumnIsVisibleChanged);
        }
      }

      // Localized texts are applied only at run time, not in the designer.
      if (!WPFDesignHelper.IsDesigning())
      {
        ControlLocalizer.Instance.SetAllWPFTexts(Assembly.GetExecutingAssembly(), (FrameworkElement)this);
      }
    }

    private void importTMFilesListView_Loaded(object sender, RoutedEventArgs e)
    {
      recalculateSizeForNameColumn();
    }
    private void importTMFilesListView_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
      (this.DataContext as ImportTMFilesListViewModel).ChangeAnchorToItem += new ImportTMFilesListViewModel.AnchorChangeNeeded(changeAnchorToGivenItem);
    }
    private void changeAnchorToGivenItem(ImportTMFilesListItemViewModel itemViewModel)
    {
      // AnchorItem is a non-public ListBox property, the item that a Shift range selection extends
      // from. It is found by reflection, and nothing happens if it is not found.
      PropertyInfo prop = typeof(ListBox).GetProperty("AnchorItem", BindingFlags.NonPublic | BindingFlags.Instance);
      if (prop != null)
        prop.SetValue(hlvImportTMFilesList, itemViewModel, null);
    }
    private void importTMFilesListView_SizeChanged(object sender, SizeChangedEventArgs e)
    {
      recalculateSizeForNameColumn();
    }

    private void onColumnIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
      recalculateSizeForNameColumn();
    }

    private void recalculateSizeForNameColumn()
    {
      // ActualWidth is 0 until the first layout pass, and widths computed before then would be
      // meaningless.
      if (hlvImportTMFilesList.ActualWidth == 0) // Window is still loading
        return;

      double extraValue = 5;

      // If the vertical scrollbar is visible, don't let the last column to cover, render behind it
      // as WPF isn't capable of reordering the scrollbar by z-order.
      ScrollViewer scrollViewer = findVisualChild<ScrollViewer>(hlvImportTMFilesList);
      if (scrollViewer.ComputedVerticalScrollBarVisibility == Visibility.Visible)
      {
        extraValue += SystemParameters.VerticalScrollBarWidth;
      }

      // Example: ActualWidth 800 with a visible scrollbar of width 17 gives extraValue 22 and
      // finalWidth 778. Visible other columns of 24, 180, 180 and 150 sum to 534, so Name gets
      // 244.
      double finalWidth = hlvImportTMFilesList.ActualWidth - extraValue;

      double sumColumns = 0;
      foreach (HierarchicalListViewColumn column in ((GridView)hlvImportTMFilesList.View).Columns)
      {
        if (column.ColumnId != "Name")
        {
          // Columns that are hidden or not used in the current view take no width and are left out
          // of the sum.
          if (column.IsUsedInCurrentView && column.IsVisible)
          {
            sumColumns += column.ActualWidth;
          }
        }
      }

      HierarchicalListViewColumn nameColumn = ((GridView)hlvImportTMFilesList.View).Columns.Cast<HierarchicalListViewColumn>().Single(column => column.ColumnId == "Name");
      nameColumn.Width = finalWidth - sumColumns;
    }

    /// <summary>
    /// Depth-first search that returns the first descendant of the requested type in pre-order, or
    /// null if there is none.
    /// </summary>
    private static childItem findVisualChild<childItem>(DependencyObject obj)

     where childItem : DependencyObject
    {
      for (int i = 0; i < VisualTreeHelper.GetChildrenCount(obj); i++)
      {
        DependencyObject child = VisualTreeHelper.GetChild(obj, i);
        if (child != null && child is childItem)
          return (childItem)child;
        else
        {
          childItem childOfChild = findVisualChild<childItem>(child);
          if (childOfChild != null)
            return childOfChild;
        }
      }
      return null;
    }

    private void resetHierarchicalListViewLayout(object sender, EventArgs e)
    {
      // Restores the three optional columns to visible with their default widths, then refits Name
      // to the width that is left.
      SourceLangColumn.IsVisible = true;
      SourceLangColumn.Width = 180;

      TargetLangColumn.IsVisible = true;
      TargetLangColumn.Width = 180;

      ImportSettingsColumn.IsVisible = true;
      ImportSettingsColumn.Width = 150;

      recalculateSizeForNameColumn();
    }

    private void OnListItemMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
    {
      if (sender is HierarchicalListView)
      {
        HierarchicalListView hlvItem = sender as HierarchicalListView;

        // Only Ctrl alone is passed as Control. Any other modifier state, including none, is
        // passed as Shift, so a plain click takes the Shift branch of handleSelection.
        ModifierKeys mk = Keyboard.Modifiers == ModifierKeys.Control ? ModifierKeys.Control : ModifierKeys.Shift;
        handleSelection(hlvItem, mk);
      }
    }

    private void OnListItemKeyUp(object sender, KeyEventArgs e)
    {
      if (sender is HierarchicalListView)
      {
        HierarchicalListView hlvItem = sender as HierarchicalListView;
        handleSelection(hlvItem, Keyboard.Modifiers);
      }
    }

    private void handleSelection(HierarchicalListView listView, ModifierKeys modifier)
    {
      List<HierarchicalListViewItemViewModelBase> selectedItems = new List<HierarchicalListViewItemViewModelBase>();

      // Both branches copy the selection into a new list before step 1 runs, so step 2 works from
      // the selection as it stood before the clearing.
      if (modifier == ModifierKeys.Shift) // If it is used together with CTRL, we don't take this into consideration!
      {
        foreach (object item in ((ListBox)listView).SelectedItems)
          selectedItems.Add(item as HierarchicalListViewItemViewModelBase);
      }
      else
      {
        selectedItems = listView.SelectedItems.ToList();
      }

      // Step 1: Clear all selections
      foreach (ImportTMFilesListItemViewModel item in listView.Items)
      {
        // Collapsed groups are cleared with the second flag set, and all other rows without it.
        // The fourth flag is true only when the list has no selected index.
        if (item.NodeType == NodeTypeEnum.Group && !item.IsExpanded)
          item.SetIsManuallySelected(false, true, false, listView.SelectedIndex == -1, false, false);
        else
          item.SetIsManuallySelected(false, false, false, listView.SelectedIndex == -1, false, false);
      }

      // Step 2: Selecting all the item's + their parents and children (if has any)
      foreach (ImportTMFilesListItemViewModel item in selectedItems)
      {
        // Items and collapsed groups are selected with the same flags.
        if (item.NodeType == NodeTypeEnum.Item)
        {
          item.SetIsManuallySelected(true, true, true, true, false, false);
        }
        else if (item.NodeType == NodeTypeEnum.Group)
        {
          if (!item.IsExpanded)
          {
            item.SetIsManuallySelected(true, true, true, true, false, false);
          }
          else if (item.HasItems == true)
          {
            // An expanded group is selected only when none of its children is also selected.
            // Example: expanded group G with children A and B and selection {G, A}: G is skipped
            // and A is selected. An expanded group with no items is not selected in this pass.
            if (!item.GetChildrenList().Any(child => selectedItems.Contains(child)))
              item.SetIsManuallySelected(true, true, true, true, false, false);
          }
        }
      }
    }
  }
}
