/*
 * Error dialog for an item that cannot be exported: it binds its view model, localizes texts
 * outside the designer, and reports OK as a true dialog result.
 */
using System.Reflection;
using System.Windows;

namespace RentaZo.Controls.WPF;

public partial class CannotBeExportedErrorView : Window
{
    public CannotBeExportedErrorView(CannotBeExportedErrorViewModel viewModel)
    {
        InitializeComponent();
        base.DataContext = viewModel;
        if (!WPFDesignHelper.IsDesigning())
        {
            ControlLocalizer.Instance.SetAllWPFTexts(Assembly.GetExecutingAssembly(), this);
        }
    }

    private void CancelClicked(object sender, RoutedEventArgs e)
    {
        // Closing without setting DialogResult makes ShowDialog return false.
        Close();
    }

    private void OkClicked(object sender, RoutedEventArgs e)
    {
        base.DialogResult = true;
    }
}
