/*
 * Presents a server project's e-mail notification history and archived notification history for a
 * WPF view, loading both from the shared ServerProjectDocument on background tasks. refreshItems
 * starts two independent loads. Their continuations run on the UI synchronization context, rebuild
 * the bound collections and signal that all properties changed, and IsBusy stays set until both
 * have finished. LoadHistoryItems loads only until one load has succeeded, while the refresh,
 * launch and clear commands force a reload or a reset. The launch-state and button-visibility
 * properties read the document each time a binding asks.
 */
using GalaSoft.MvvmLight.Command;
using Bridarix.Utils.Application;
using RentaZo.Controls.WPF.Common;
using RentaZo.Networking.Common.EMailNotification;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace RentaZo.Project
{
    internal class NotificationHistoryViewModel : ViewModelBase
    {
        private readonly ServerProjectDocument _document;
        /// <summary>
        /// Set by whichever of the two loads in refreshItems succeeds first; while it is false,
        /// every call to LoadHistoryItems starts a new load.
        /// </summary>
        private bool _loaded;
        private bool _viewInactiveNotifications;
        private ObservableCollection<NotificationHistoryItemViewModel> _historyItems;
        private ObservableCollection<ArchivedNotificationHistoryItemViewModel> _archivedNotificationHistoryItems;

        public RelayCommand RefreshCommand { get; private set; }
        public RelayCommand ClearHistoryCommand { get; private set; }
        public RelayCommand LaunchProjectCommand { get; private set; }
        public RelayCommand ToggleInactiveNotifications { get; private set; }

        public NotificationHistoryViewModel(ServerProjectDocument document)
        {
            _document = document;

            _historyItems = new ObservableCollection<NotificationHistoryItemViewModel>();
            _archivedNotificationHistoryItems = new ObservableCollection<ArchivedNotificationHistoryItemViewModel>();

            RefreshCommand = new RelayCommand(refreshCommandExecute, () => true);
            ClearHistoryCommand = new RelayCommand(clearHistoryCommandExecute, () => true);
            LaunchProjectCommand = new RelayCommand(launchProjectCommandExecute, () => true);
            ToggleInactiveNotifications = new RelayCommand(toggleInactiveNotifications, () => true);
        }

        public void LoadHistoryItems()
        {
            if (!_loaded)
                refreshItems();
        }

        /// <summary>
        /// With true, invalidates and reloads both histories; with false, only tells bindings to
        /// re-read the two launch-state properties, which read the document directly.
        /// </summary>
        public void Refresh(bool reloadHistoryItems)
        {
            if (reloadHistoryItems)
                refreshCommandExecute();
            else
            {
                RaisePropertyChanged("ProjectIsLaunched");
                RaisePropertyChanged("ProjectIsNotLaunched");
            }
        }

        public bool ViewInactiveNotifications
        {
            get { return _viewInactiveNotifications; }
            set { Set(ref _viewInactiveNotifications, value, "ViewInactiveNotifications"); }
        }

        public ObservableCollection<NotificationHistoryItemViewModel> HistoryItems
        {
            get { return _historyItems; }
        }

        public ObservableCollection<ArchivedNotificationHistoryItemViewModel> ArchivedNotificationHistoryItems
        {
            get { return _archivedNotificationHistoryItems; }
        }

        public bool ProjectIsLaunched
        {
            get { return _document.ServerProjectInfo.IsDistributed; }
        }

        public bool LaunchButtonIsVisible 
        { 
            get { return !_document.IsSubvendorMode; } 
        }
        
        public bool ProjectIsNotLaunched
        {
            get { return !_document.ServerProjectInfo.IsDistributed; }
        }

        public bool ClearHistoryButtonIsVisible
        {
            get { return !_document.IsSubvendorMode; }
        }

        private void refreshCommandExecute()
        {
            // Invalidation comes before refreshItems so that the load which follows works on the
            // document's reset e-mail history instead of the one already set.
            _document.InvalidateEMailHistory();
            refreshItems();
        }

        private void clearHistoryCommandExecute()
        {
            IsBusy = true;
            // Captured on the calling UI thread so the continuation can touch bindable state. A
            // fault goes to the exception handler and leaves the list unchanged, but IsBusy is
            // cleared either way.
            TaskScheduler scheduler = TaskScheduler.FromCurrentSynchronizationContext();
            Task.Factory.StartNew(() => _document.ClearNotificationHistory())
                .ContinueWith(t =>
                {
                    if (t.IsFaulted)
                        ExceptionHandler.Instance.ProcessException(t.Exception.InnerException, true);
                    else
                    {
                        _document.DocumentControl.SetLaunchLinkButtonState();
                        _historyItems = new ObservableCollection<NotificationHistoryItemViewModel>();
                        // An empty property name tells WPF bindings that every property changed,
                        // so they pick up the new HistoryItems instance and the current
                        // launch-state values.
                        RaisePropertyChanged(string.Empty);
                    }

                    IsBusy = false;
                }, scheduler);
        }

        private void launchProjectCommandExecute()
        {
            // Histories are reloaded only when LaunchProject reports success.
            if (_document.LaunchProject())
                refreshItems();
        }

        private void toggleInactiveNotifications()
        {
            ViewInactiveNotifications = !ViewInactiveNotifications;
        }

        private void refreshItems()
        {
            IsBusy = true;
            // Counts the loads still running. Both continuations run on the UI scheduler, so the
            // decrements don't race. Example: whichever finishes first takes the count to 1 and
            // leaves IsBusy set; the second takes it to 0 and clears IsBusy, whether or not either
            // load faulted.
            int pendingLoads = 2;
            TaskScheduler scheduler = TaskScheduler.FromCurrentSynchronizationContext();
            Task.Factory.StartNew(() => _document.EnsureEMailHistoryIsSet())
                .ContinueWith(t =>
                {
                    if (t.IsFaulted)
                        ExceptionHandler.Instance.ProcessException(t.Exception.InnerException, true);
                    else
                    {
                        // A fresh collection replaces the old one instead of being cleared, which
                        // is why the full property-changed notification below is needed.
                        _historyItems = new ObservableCollection<NotificationHistoryItemViewModel>();

                        foreach (EMailHistoryInfo history in _document.ServerProjectDetailedInfo.EMailHistoryItems)
                        {
                            _historyItems.Add(new NotificationHistoryItemViewModel(history, _document.ServerProjectDetailedInfo));
                        }

                        _loaded = true;
                        RaisePropertyChanged(string.Empty);
                    }

                    if (--pendingLoads == 0)
                        IsBusy = false;
                }, scheduler);

            Task.Factory.StartNew(() => _document.EnsureArchivedEmailHistoryIsSet())
                .ContinueWith(t =>
                {
                    if (t.IsFaulted)
                        ExceptionHandler.Instance.ProcessException(t.Exception.InnerException, true);
                    else
                    {
                        _archivedNotificationHistoryItems = new ObservableCollection<ArchivedNotificationHistoryItemViewModel>();

                        foreach (ArchivedEmailHistoryInfo archivedEmailHistoryInfo in _document.ServerProjectDetailedInfo.ArchivedEmailHistoryItems)
                        {
                            _archivedNotificationHistoryItems.Add(new ArchivedNotificationHistoryItemViewModel(archivedEmailHistoryInfo));
                        }

                        // Success of either load marks the view as loaded, so if only the other
                        // load fails, LoadHistoryItems will not retry it.
                        _loaded = true;
                        RaisePropertyChanged(string.Empty);
                    }

                    if (--pendingLoads == 0)
                        IsBusy = false;
                }, scheduler);
        }
    }
}
