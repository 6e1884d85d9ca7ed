/*
 * ObservableCollection whose change notifications can be switched off for bulk edits. Switching
 * them back on raises a single Reset, so bound views reload the whole list at once.
 */
using System.Collections.ObjectModel;
using System.Collections.Specialized;

namespace RentaZo.Controls.WPF.Dashboard
{
    public class OnDemandObservableCollection<T> : ObservableCollection<T>
    {
        private bool sendNotification = true;

        public OnDemandObservableCollection()
        {
        }

        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            // While notifications are off, change events are dropped rather than queued.
            if (sendNotification==true) base.OnCollectionChanged(e);
        }

        public void setObservable(bool sendNotification)
        {
            this.sendNotification = sendNotification;
            if (sendNotification == true) this.OnCollectionChanged(new(NotifyCollectionChangedAction.Reset));
        }
    }
}
