/*
 * Builds the control from its XAML and, outside the designer, applies localized texts to it.
 */
namespace RentaZo.Project {
  using System.Reflection;
  using System.Windows.Controls;

  using RentaZo.Controls;

  /// <summary>
  /// Interaction logic for AssignmentCompletenessErrorView.xaml
  /// </summary>
  internal partial class AssignmentCompletenessErrorView : UserControl {

    public AssignmentCompletenessErrorView() {
      this.InitializeComponent();

      // In the designer the constructor stops here, so the XAML's own texts stay in place.
      if (WPFDesignHelper.IsDesigning()) {
        return;
      }

      ControlLocalizer.Instance.SetAllWPFTexts(Assembly.GetExecutingAssembly(), this);
    }
  }
}
