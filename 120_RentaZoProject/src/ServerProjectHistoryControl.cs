/*
 * Hosts the WPF project history view inside a WinForms user control and forwards the host's calls
 * to its view model. The view model and view are built on the first Document assignment, and the
 * other methods expect that assignment to have happened.
 */
using RentaZo.Controls.WPF;
using RentaZo.Utils.Gui;
using System;
using System.Windows.Forms;

namespace RentaZo.Project
{
    [NonLocalized]
    public partial class ServerProjectHistoryControl : UserControl
    {
        private ServerProjectDocument _document;
        private ServerProjectHistoryViewModel _viewModel;
        private ServerProjectHistoryView _view;

        public ServerProjectHistoryControl()
        {
            InitializeComponent();
        }

        public ServerProjectDocument Document
        {
            set
            {
                // Only the first document is used; later assignments ignore the value and only
                // refresh the notification tab's launch-state bindings.
                if (_document == null)
                {
                    _document = value;
                    _viewModel = new ServerProjectHistoryViewModel(_document);
                    _view = new ServerProjectHistoryView(_viewModel);
 
                    ehHistory.Child = _view;
                } 
                else
                {
                    _viewModel.NotificationHistory.Refresh(false);
                }
            }
        }

        public void InvalidateContent()
        {
            _viewModel.NotificationHistory.Refresh(true);
        }

        public void ShowFilteredHistory(String userName, String documentName)
        {
            this._viewModel.SelectedTabIndex = 0;
            // If the tab actually changed, setting it to 0 has already loaded the document history
            // before the filter is applied.
            this._viewModel.DocumentHistory.ShowFilteredHistory(userName, documentName);
        }

        // WPF has a known issue with resource management.
        public void CleanUp()
        {
            try
            {
                ElementHostHelper.DisposeElementHost(ehHistory);
                ehHistory = null;
                this.PerformLayout();
            }
            catch { }
        }

        /// <summary>
        /// Tab 0 refreshes the filter values against the parent form and then loads document
        /// history. Any other tab loads notification history, which does nothing once a load has
        /// succeeded.
        /// </summary>
        public void OnSelected()
        {
            if (_viewModel.SelectedTabIndex == 0)
            {
                _viewModel.DocumentHistory.RefreshFilterValues(ParentForm);
                _viewModel.DocumentHistory.LoadHistoryItems();
            }
            else
                _viewModel.NotificationHistory.LoadHistoryItems();
        }
    }
}
