/*
 * Loads a server project document's event log entries on a background task and exposes a view
 * model for each entry that has details. LoadEntries fetches off the calling thread, then
 * continues on the captured synchronization context to fill the collection, subscribe to each
 * entry's dismiss and navigation events, and raise a change for all properties. Dismiss reports
 * one entry to the document, calls InvalidateEventLogEntries, clears the collection and reloads.
 * ShowCaption and ShowEvents are opposite flags derived from the collection count.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using RentaZo.Controls.WPF.Common;
using System.Threading.Tasks;
using Bridarix.Utils.Application;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Project;

namespace RentaZo.Project {
    /// <summary>
    /// ViewModel for a group of events.
    /// </summary>
    public class SPEventLogsViewModel : ViewModelBase {
        public ObservableCollection<SPEventLogViewModel> EventLogViewModels { get; private set; }
        private readonly ServerProjectDocument document;

        public bool ShowCaption { get { return EventLogViewModels.Count() == 0; }}
        public bool ShowEvents { get { return EventLogViewModels.Count() > 0; }}

        public SPEventLogsViewModel(ServerProjectDocument spDoc) {
            document = spDoc;
            EventLogViewModels = new ObservableCollection<SPEventLogViewModel>();
            LoadEntries();
        }

        private void LoadEntries()
        {
            IsBusy = true;
            // Captured on the calling thread so the continuation can update the bound collection
            // there; throws if the caller has no synchronization context.
            TaskScheduler scheduler = TaskScheduler.FromCurrentSynchronizationContext();            
            Task.Factory.StartNew(() => { document.EnsureEventLogEntriesAreSet(); }).ContinueWith((t) => {
                if (t.IsFaulted)
                {
                    // On failure the collection is left as it is and no property change is raised,
                    // but IsBusy is still reset below.
                    ExceptionHandler.Instance.ProcessException(t.Exception.InnerException, true);
                }
                else
                {
                    // show them
                    var events = document.ServerProjectDetailedInfo.EventLogEntries;
                    if (events != null)
                    {
                        // Entries of unknown type (no details class) are skipped, so they never count toward
                        // ShowEvents.
                        for (int i = 0; i < events.Count(); i++)
                        {
                            if (events[i].GetDetails() != null)
                            {
                                var eventLogViewModel = new SPEventLogViewModel(events[i]);
                                EventLogViewModels.Add(eventLogViewModel);
                                eventLogViewModel.EventDismissed += Dismiss;
                                eventLogViewModel.GoToDocuments += goToDocuments;
                            }
                        }
                    }

                    // An empty name tells bindings that every property changed, so ShowCaption and
                    // ShowEvents are re-read.
                    RaisePropertyChanged("");
                }
                IsBusy = false;
            }, scheduler);
        }

        public void Dismiss(string eventLogEntryGuidAsString) {
            // A malformed string throws here, before the document is touched.
            var guid = Guid.Parse(eventLogEntryGuidAsString);
            var guids = new List<Guid>() { guid };
            document.DismissEventLogEntries(guids);
            document.InvalidateEventLogEntries();
            // Clearing first keeps the reload from appending duplicates.
            this.EventLogViewModels.Clear();
            this.LoadEntries();
        }

        public void RefreshVisibility() {
            RaisePropertyChanged("IsVisible");
        }
        
        private void goToDocuments(List<Guid> documentGuids){
            document.DocumentControl.GoToDocuments(documentGuids);
        }


    }
}
