/*
 * Code-behind for the project users list. It localizes texts at run time and, when the viewport
 * width changes, sizes the grid header to the whole-pixel visible width, never less than 1.
 */
namespace RentaZo.Project {
  using System.Reflection;
  using System.Windows;
  using System.Windows.Controls;
  using System.Windows.Media;

  using RentaZo.Controls;

  /// <summary>
  /// Interaction logic for ProjectUsersView.xaml
  /// </summary>
  internal partial class ProjectUsersView : UserControl {
    private ScrollViewer scrollViewer;
    public ProjectUsersView() {
      this.InitializeComponent();

      if (WPFDesignHelper.IsDesigning()) {
        return;
      }

      ControlLocalizer.Instance.SetAllWPFTexts(Assembly.GetExecutingAssembly(), this);
    }

    private void lvUsers_ScrollChanged(object sender, ScrollChangedEventArgs e) {
      // On the first event, finds the list's ScrollViewer as the first child of its first visual
      // child and caches it.
      if (this.scrollViewer == null) {
        DependencyObject border = VisualTreeHelper.GetChild(this.lvUsers, 0);
        this.scrollViewer = (ScrollViewer)VisualTreeHelper.GetChild(border, 0);
      }

      if (e.ViewportWidthChange != 0) {
        // The cast to int drops the fraction; e.g. a width of 300.6 minus 4 gives 296.
        int width = 0;
        if (this.scrollViewer.ComputedVerticalScrollBarVisibility == Visibility.Visible) {
          width = (int)(this.scrollViewer.ActualWidth - 4 - SystemParameters.VerticalScrollBarWidth);
        }
        else {
          width = (int)(this.scrollViewer.ActualWidth - 4);
        }
        // Unlike the languages view, which clamps to 0, the header here never drops below 1.
        if (width < 1) {
          width = 1;
        }
        this.gvHeader.Width = width;
      }
    }
  }

}
