/*
 * Code-behind for the languages and roles list. It localizes texts at run time and, whenever the
 * list's viewport width changes, resizes the grid header to fit the visible width.
 */
namespace RentaZo.Project {
  using System.Reflection;
  using System.Windows;
  using System.Windows.Controls;
  using System.Windows.Media;

  using RentaZo.Controls;

  /// <summary>
  /// Interaction logic for LanguagesAndRolesView.xaml
  /// </summary>
  internal partial class LanguagesAndRolesView : UserControl {
    private ScrollViewer scrollViewer;
    public LanguagesAndRolesView() {
      this.InitializeComponent();

      if (WPFDesignHelper.IsDesigning()) {
        return;
      }

      ControlLocalizer.Instance.SetAllWPFTexts(Assembly.GetExecutingAssembly(), this);
    }

    private void lvLanguagesAndRoles_ScrollChanged(object sender, ScrollChangedEventArgs e) {
      // On the first event, finds the list's ScrollViewer as the first child of its first visual
      // child and caches it.
      if (this.scrollViewer == null) {
        DependencyObject border = VisualTreeHelper.GetChild(this.lvLanguagesAndRoles, 0);
        this.scrollViewer = (ScrollViewer)VisualTreeHelper.GetChild(border, 0);
      }

      // Only viewport width changes matter; vertical scrolling alone leaves the header unchanged.
      if (e.ViewportWidthChange != 0) {
        double width;
        if (this.scrollViewer.ComputedVerticalScrollBarVisibility == Visibility.Visible) {
          // Subtracts 4 plus the scroll bar width when the bar is shown; e.g. 500 wide with a
          // 17-wide bar gives 479.
          width = this.scrollViewer.ActualWidth - 4 - SystemParameters.VerticalScrollBarWidth;
        }
        else {
          width = this.scrollViewer.ActualWidth - 4;
        }
        // Negative results are clamped to 0.
        this.gvHeader.Width = width > 0 ? width : 0;
      }
    }
  }
}
