/*
 * Builds the control from XAML only; it is marked NonLocalized and, unlike the sibling views, does
 * not call the localizer.
 */
namespace RentaZo.Project {
  using System.Windows.Controls;

  using RentaZo.Utils.Gui;

  /// <summary>
  /// Interaction logic for LanguageAndRolesView.xaml
  /// </summary>
  [NonLocalized]
  internal partial class LanguageAndRolesView : ContentControl {
    public LanguageAndRolesView() {
      this.InitializeComponent();
    }
  }
}
