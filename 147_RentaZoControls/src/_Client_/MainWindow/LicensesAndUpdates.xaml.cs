/*
 * Code-behind for the license and updates view: the constructor builds the XAML tree and localizes
 * it, and CollectBindables hands five named controls to the command-binding framework.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace RentaZo.Controls._Client_.MainWindow {
  /// <summary>
  /// Interaction logic for LicensesAndUpdates.xaml
  /// </summary>
  public partial class LicensesAndUpdates : UserControl, _AppFx_.Command.IGiveWpfUiElementsForCommandBinding {

    public LicensesAndUpdates() {
      InitializeComponent();
      // Runs after InitializeComponent because the named elements must exist before their texts
      // can be set.
      ControlLocalizer.Instance.SetAllWPFTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);
    }

    public IEnumerable<UIElement> CollectBindables() {
      return new List<UIElement> {
        ActivationWizard, Activation, ServerActivation, ChangeSerial, CheckForUpdates
      };
    }
  }
}
