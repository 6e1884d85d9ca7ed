using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using RentaZo.Controls.WPF;

namespace RentaZo.Project.ServerProject.CMSGateway
{
    /// <summary>
    /// Dialog: the jobs of a CMS Gateway connection to tick for adding to a server project; OK closes it with true
    /// (written from its caller, ImportContentFromCGClientJob; no part holds it).
    /// </summary>
    public class AddCGJobsToProjectForm : Window
    {
        public AddCGJobsToProjectForm(AddCGJobsToProjectViewModel model)
        {
            DataContext = model;
            Title = RentaZo.Common.RentaZoResourceManager.Instance.GetString("AddCGJobsToProjectForm.Title");
            Width = 800;
            Height = 500;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            ShowInTaskbar = false;

            TextBlock summary = new TextBlock { Margin = new Thickness(8), TextWrapping = TextWrapping.Wrap };
            summary.Inlines.AddRange(model.Summary);
            DockPanel.SetDock(summary, Dock.Top);

            Button ok = new Button { Content = "OK", IsDefault = true, MinWidth = 80, Margin = new Thickness(4) };
            ok.Click += (sender, e) => DialogResult = true;
            Button cancel = new Button { Content = "Cancel", IsCancel = true, MinWidth = 80, Margin = new Thickness(4) };
            StackPanel buttons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right, Margin = new Thickness(4) };
            buttons.Children.Add(ok);
            buttons.Children.Add(cancel);
            DockPanel.SetDock(buttons, Dock.Bottom);

            // The job list as CGJobListView shows it, without its filter row: a tick box before each name.
            CGJobListHierarchicalList jobList = new CGJobListHierarchicalList { DataContext = model.Jobs.Jobs, Margin = new Thickness(8, 0, 8, 0) };
            FrameworkElementFactory nameCell = new FrameworkElementFactory(typeof(StackPanel));
            nameCell.SetValue(StackPanel.OrientationProperty, Orientation.Horizontal);
            FrameworkElementFactory tick = new FrameworkElementFactory(typeof(CheckBox));
            tick.SetBinding(CheckBox.IsCheckedProperty, new Binding("IsManuallySelected") { Mode = BindingMode.TwoWay });
            tick.SetValue(VerticalAlignmentProperty, VerticalAlignment.Center);
            nameCell.AppendChild(tick);
            FrameworkElementFactory name = new FrameworkElementFactory(typeof(TextBlock));
            name.SetBinding(TextBlock.TextProperty, new Binding("Name"));
            name.SetValue(MarginProperty, new Thickness(4, 0, 0, 0));
            nameCell.AppendChild(name);
            foreach (HierarchicalListViewColumn column in ((GridView)jobList.View).Columns.OfType<HierarchicalListViewColumn>().Where(c => c.ColumnId == "Name"))
            {
                column.CellTemplate = new DataTemplate { VisualTree = nameCell };
            }

            DockPanel panel = new DockPanel();
            panel.Children.Add(summary);
            panel.Children.Add(buttons);
            panel.Children.Add(jobList);
            Content = panel;
        }
    }
}
