/*
 * Code-behind for the server picker: it shows a check mark on the select button and binds to a
 * view model passed in later through SetViewModel.
 */
using RentaZo.Utils.Gui;
using System;
using System.Windows;
using System.Windows.Controls;

namespace RentaZo.Controls.WPF.ServerSelector
{
    [NonLocalized]
    public partial class ServerConnectView : UserControl
    {
        public ServerConnectView()
        {
            InitializeComponent();

            btnSelectServer.Content = "✓";
        }

        public void SetViewModel(ServerConnectViewModel viewModel)
        {
            this.DataContext = viewModel;
        }

        private void cmbServerURL_DropDownClosed(object sender, EventArgs e)
        {
            String item = this.cmbServerURL.SelectedItem?.ToString();

            if (String.IsNullOrEmpty(item))
            {
                return;
            }

            // When the list closes, the picked item is copied into the editable text, skipping an
            // empty pick or text that already matches.
            if (this.cmbServerURL.Text == item)
            {
                return;
            }
            
            this.cmbServerURL.Text = item;
        }
    }
}
