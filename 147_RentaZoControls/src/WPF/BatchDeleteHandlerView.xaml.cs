/*
 * Confirms a batch delete by binding the given view model, setting a true dialog result when it
 * raises DeleteButtonPressed, and localizing texts outside the designer.
 */
using System.Reflection;
using System.Windows;

namespace RentaZo.Controls.WPF;

public partial class BatchDeleteHandlerView : Window
{
    public BatchDeleteHandlerView(BatchDeleteHandlerViewModel viewModel)
    {
        InitializeComponent();
        base.DataContext = viewModel;
        (base.DataContext as BatchDeleteHandlerViewModel).DeleteButtonPressed += buttonDelete;
        if (!WPFDesignHelper.IsDesigning())
        {
            ControlLocalizer.Instance.SetAllWPFTexts(Assembly.GetExecutingAssembly(), this);
        }
    }

    private void buttonDelete()
    {
        // Setting DialogResult also closes the modal window.
        base.DialogResult = true;
    }

    private void buttonCancel(object sender, RoutedEventArgs e)
    {
        Close();
    }
}
