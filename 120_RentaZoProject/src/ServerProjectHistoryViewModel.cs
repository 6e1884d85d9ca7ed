/*
 * Holds the notification and document history view models for one shared ServerProjectDocument and
 * loads the matching one when the selected tab changes.
 */
using GalaSoft.MvvmLight;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace RentaZo.Project
{
    internal class ServerProjectHistoryViewModel : ViewModelBase
    {
        private int _selectedTab;

        public NotificationHistoryViewModel NotificationHistory { get; private set; }
        public DocumentHistoryViewModel DocumentHistory { get; private set; }

        public ServerProjectHistoryViewModel(ServerProjectDocument document)
        {
            this.NotificationHistory = new NotificationHistoryViewModel(document);
            this.DocumentHistory = new DocumentHistoryViewModel(document);
            this._selectedTab = 0;
        }

        public int SelectedTabIndex
        {
            get { return _selectedTab; }
            set
            {
                // Only a real change loads anything: index 0 loads document history and any other
                // index loads notification history. Example: going from 0 to 1 loads
                // notifications, while setting 1 when it is already 1 does nothing.
                if (_selectedTab != value)
                {
                    _selectedTab = value;
                    RaisePropertyChanged("SelectedTabIndex");

                    if (_selectedTab == 0)
                        DocumentHistory.LoadHistoryItems();
                    else
                        NotificationHistory.LoadHistoryItems();
                }
            }
        }
    }
}
