/*
 * Code-behind for a WPF view that localizes its texts and sorts two list views by clicked column
 * header. A SortAdorner on the active header shows the direction. It also opens the naming-pattern
 * popup and copies the target-language selection into the view model.
 */
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using RentaZo.Controls;
using RentaZo.Controls.WPF.Common;
using ViewBase = RentaZo.Controls.WPF.Common.ViewBase;
using RentaZo.Languages;

namespace RentaZo.Project.ServerProject.CMSGateway
{
  public partial class CGWorkflowAutomationView : ViewBase
  {
    public CGWorkflowAutomationView()
    {
      InitializeComponent();
      // Localization runs after InitializeComponent so that the named controls exist to receive
      // their texts.
      ControlLocalizer.Instance.SetAllWPFTexts(Assembly.GetExecutingAssembly(), this);
    }

    private GridViewColumnHeader lvConnectionsSortColumn = null;
    private GridViewColumnHeader lvWorkflowsSortColumn = null;

    private SortAdorner lvConnectionsSortAdorner;
    private SortAdorner lvWorkflowsSortAdorner;

    /// <summary>
    /// The header's Tag holds the property name used as the sort key. Only one sort description and
    /// one adorner are kept at a time.
    /// </summary>
    private void gvConnectionsColumnHeader_Click(object sender, RoutedEventArgs e)
    {
      var column = sender as GridViewColumnHeader;
      string sortBy = column.Tag.ToString();
      if (lvConnectionsSortColumn != null)
      {
        AdornerLayer.GetAdornerLayer(lvConnectionsSortColumn).Remove(lvConnectionsSortAdorner);
        lvConnections.Items.SortDescriptions.Clear();
      }

      ListSortDirection newDir = ListSortDirection.Ascending;
      // Clicking a new column sorts ascending, and clicking the same column again flips the
      // direction. For example, the first click gives Ascending, the second Descending, and the
      // third Ascending again.
      if (lvConnectionsSortColumn == column && lvConnectionsSortAdorner.Direction == newDir)
        newDir = ListSortDirection.Descending;

      lvConnectionsSortColumn = column;
      lvConnectionsSortAdorner = new SortAdorner(lvConnectionsSortColumn, newDir);
      AdornerLayer.GetAdornerLayer(lvConnectionsSortColumn).Add(lvConnectionsSortAdorner);
      lvConnections.Items.SortDescriptions.Add(new SortDescription(sortBy, newDir));
    }

    /// <summary>
    /// Same toggle logic as the connections list, with its own column and adorner state so that the
    /// two lists sort independently.
    /// </summary>
    private void gvWorkflowsColumnHeader_Click(object sender, RoutedEventArgs e)
    {
      var column = sender as GridViewColumnHeader;
      string sortBy = column.Tag.ToString();
      if (lvWorkflowsSortColumn != null)
      {
        AdornerLayer.GetAdornerLayer(lvWorkflowsSortColumn).Remove(lvWorkflowsSortAdorner);
        lvWorkflows.Items.SortDescriptions.Clear();
      }

      ListSortDirection newDir = ListSortDirection.Ascending;
      if (lvWorkflowsSortColumn == column && lvWorkflowsSortAdorner.Direction == newDir)
        newDir = ListSortDirection.Descending;

      lvWorkflowsSortColumn = column;
      lvWorkflowsSortAdorner = new SortAdorner(lvWorkflowsSortColumn, newDir);
      AdornerLayer.GetAdornerLayer(lvWorkflowsSortColumn).Add(lvWorkflowsSortAdorner);
      lvWorkflows.Items.SortDescriptions.Add(new SortDescription(sortBy, newDir));
    }

    private void llNamingPatternsAndHints_Click(object sender, RoutedEventArgs e)
    {
      namingPatternsAndHintsPopup.IsOpen = true;
    }

    private void lbTargetLanguages_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      var lb = sender as ListBox;
      var viewModel = lb.DataContext as CGAutoImportWorkflowDetailedViewModel;
      // Each change replaces the view-model property with a new list of every selected language,
      // rather than applying the added and removed items.
      viewModel.SelectedTargetLanguages = lb.SelectedItems.Cast<Language>().ToList();
    }
  }
}
