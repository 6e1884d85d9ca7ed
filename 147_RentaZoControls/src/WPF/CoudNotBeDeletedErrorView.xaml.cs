/*
 * Error dialog for an item that could not be deleted: it binds its view model, localizes texts
 * outside the designer, and closes on OK without a dialog result.
 */
using System.Reflection;
using System.Windows;

namespace RentaZo.Controls.WPF;

public partial class CoudNotBeDeletedErrorView : Window
{
    public CoudNotBeDeletedErrorView(CoudNotBeDeletedErrorViewModel viewModel)
    {
        InitializeComponent();
        base.DataContext = viewModel;
        if (!WPFDesignHelper.IsDesigning())
        {
            ControlLocalizer.Instance.SetAllWPFTexts(Assembly.GetExecutingAssembly(), this);
        }
    }

    private void OkClicked(object sender, RoutedEventArgs e)
    {
        Close();
    }
}
