/*
 * Hosts the log details page. Whenever its data context becomes a LogDetailsViewModel, it gives
 * that view model a new DetailsDialog; any other data context is ignored.
 */
using RentaZo.ClientBackup.Logic.Common.Models;
using RentaZo.ClientBackup.Wizard.Dialogs;
using RentaZo.ClientBackup.Wizard.Navigation;
using RentaZo.Controls;
using RentaZo.Utils.Gui;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;

namespace RentaZo.ClientBackup.Wizard.Logs
{
    internal partial class LogDetailsView : UserControl
    {
        public LogDetailsView()
        {
            InitializeComponent();
            if (!WPFDesignHelper.IsDesigning())
                ControlLocalizer.Instance.SetAllWPFTexts(Assembly.GetExecutingAssembly(), this);

            this.DataContextChanged += OnDataContextChanged;
        }

        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // The view model's DetailsDialog starts as null!, so it stays unset until this handler
            // sees a matching data context.
            if (this.DataContext is not LogDetailsViewModel viewModel) return;

            viewModel.DetailsDialog = new DetailsDialog();
        }
    }
}
