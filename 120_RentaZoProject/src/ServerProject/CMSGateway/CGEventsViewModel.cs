/*
 * Backs an event list screen: it loads gateway events from a server, filtered by the values chosen
 * in a set of combo boxes and text fields. Initialize stores the server URL, builds a remoting
 * manager and fetches the events on a background task. It then wraps each result in a
 * CGEventViewModel and tries to keep the previous selection by matching its Id. RefreshCommand
 * reruns Initialize with the stored URL, so Initialize must have been called before a refresh. The
 * filter properties raise no change notifications, so a new filter choice takes effect only on the
 * next load.
 */
using GalaSoft.MvvmLight.Command;
using Bridarix.Utils.Application;
using RentaZo.Common;
using RentaZo.Common.Remoting;
using RentaZo.Controls;
using RentaZo.Controls.WPF.Common;
using RentaZo.Networking.Common.CMSGateway;
using RentaZo.Networking.Common.ServerProject;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace RentaZo.Project.ServerProject.CMSGateway
{
	internal class CGEventsViewModel : ViewModelBase
	{
		/// <summary>
		/// One combo box entry: a code sent to the server filter plus its display text, where a
		/// null code stands for the "all" entry.
		/// </summary>
		internal class ComboBoxItemViewModel
		{
			public byte? Value
			{
				get;
				private set;
			}
			public string Name
			{
				get;
				private set;
			}
			public ComboBoxItemViewModel(byte? value, string name)
			{
				this.Value = value;
				this.Name = name;
			}
			/// <summary>
			/// Combo boxes fall back to ToString when no display member is set, so this returns the
			/// localized name.
			/// </summary>
			public override string ToString()
			{
				return this.Name;
			}
		}
		/// <summary>
		/// The timestamp strings serve both as combo box entries and as keys: getEvents picks a
		/// time window by comparing TimestampFilter with them using string equality.
		/// </summary>
		private static readonly string allItem = RentaZoResourceManager.Instance.GetString("CGEventViewModel.Filter.AllItem");
		private static readonly string anyTimeItem = RentaZoResourceManager.Instance.GetString("CGEventViewModel.TimestampFilter.AnyTime");
		private static readonly string inAFewHoursItem = RentaZoResourceManager.Instance.GetString("CGEventViewModel.TimestampFilter.InAFewHours");
		private static readonly string todayItem = RentaZoResourceManager.Instance.GetString("CGEventViewModel.TimestampFilter.Today");
		private static readonly string inADayItem = RentaZoResourceManager.Instance.GetString("CGEventViewModel.TimestampFilter.InADay");
		/// <summary>
		/// Replaced on each Initialize call, so it always points at the most recently given server
		/// URL.
		/// </summary>
		private IServerProjectManager serverProjectManager;
		/// <summary>
		/// The list is replaced, not modified, on each load, and it stays empty when the load fails
		/// or is skipped.
		/// </summary>
		private List<CGEventViewModel> events = new List<CGEventViewModel>();
		private CGEventViewModel selectedEvent;
		private string serverUrl;
		public List<CGEventViewModel> Events
		{
			get
			{
				return this.events;
			}
		}
		public CGEventViewModel SelectedEvent
		{
			get
			{
				return this.selectedEvent;
			}
			set
			{
				this.selectedEvent = value;
				base.RaisePropertyChanged("SelectedEvent");
			}
		}
		public string[] TimestampFilterItems
		{
			get;
			private set;
		}
		public string TimestampFilter
		{
			get;
			set;
		}
		public CGEventsViewModel.ComboBoxItemViewModel[] SeverityFilterItems
		{
			get;
			private set;
		}
		public CGEventsViewModel.ComboBoxItemViewModel SeverityFilter
		{
			get;
			set;
		}
		public string ProjectNameFilter
		{
			get;
			set;
		}
		public CGEventsViewModel.ComboBoxItemViewModel[] EventTypeFilterItems
		{
			get;
			private set;
		}
		public CGEventsViewModel.ComboBoxItemViewModel EventTypeFilter
		{
			get;
			set;
		}
		public CGEventsViewModel.ComboBoxItemViewModel[] ItemTypeFilterItems
		{
			get;
			private set;
		}
		public CGEventsViewModel.ComboBoxItemViewModel ItemTypeFilter
		{
			get;
			set;
		}
		public string ItemNameFilter
		{
			get;
			set;
		}
		public string ConnectionNameFilter
		{
			get;
			set;
		}
		public RelayCommand RefreshCommand
		{
			get;
			private set;
		}
		public CGEventsViewModel()
		{
			this.setupFilters();
			this.setupCommands();
		}
		private void setupCommands()
		{
			// Refreshing passes true for the version check, so it always fetches from the server
			// once a URL has been stored.
			this.RefreshCommand = new RelayCommand(new Action(this.refreshEvents));
		}
		private void refreshEvents()
		{
			this.Initialize(this.serverUrl, true);
		}
		/// <summary>
		/// When serverVersionIsOK is false, nothing is fetched: the list is emptied and the
		/// selection is cleared. Because the method is async void, callers cannot await it, and the
		/// catch block is the only place fetch errors are handled.
		/// </summary>
		public async void Initialize(string serverUrl, bool serverVersionIsOK)
		{
			this.serverUrl = serverUrl;
			// The list is cleared before the fetch, so if the fetch throws the screen shows an
			// empty list rather than stale events.
			this.events = new List<CGEventViewModel>();
			CGEventViewModel newSelectedEvent = null;
			if (serverVersionIsOK)
			{
				base.IsBusy = true;
				try
				{
					this.serverProjectManager = RemotingObjectFactory.GetServerProjectManager(serverUrl, RemotingGuiBehavior.NotInteractive);
					this.events = await this.getEvents();
					// selectedEvent still holds the previous selection here. SingleOrDefault
					// throws when two fetched events share that Id; the catch block then handles
					// it and no event ends up selected.
					if (this.selectedEvent != null)
					{
						newSelectedEvent = this.events.SingleOrDefault((CGEventViewModel e) => e.Id == this.selectedEvent.Id);
					}
					// This falls back to the first event when the old selection is gone or there
					// was none, and selects nothing when the list is empty.
					if (newSelectedEvent == null && this.events.Count > 0)
					{
						newSelectedEvent = this.events.First<CGEventViewModel>();
					}
				}
				catch (Exception exception)
				{
					ExceptionHandler.Instance.ProcessException(exception, true);
				}
				finally
				{
					base.IsBusy = false;
				}
			}
			// This runs after the finally block, so the screen is notified of the new list on
			// success, on failure and when the fetch is skipped.
			base.RaisePropertyChanged("Events");
			this.SelectedEvent = newSelectedEvent;
		}
		private async Task<List<CGEventViewModel>> getEvents()
		{
			// The remoting call runs on a worker thread, and the filter properties are read there
			// at the moment the task starts.
			return await Task.Factory.StartNew<List<CGEventViewModel>>(() =>
			{
				// The time window stays null when "any time" is chosen or no choice was made.
				TimeSpan? value = null;
				if (this.TimestampFilter == CGEventsViewModel.inAFewHoursItem)
				{
					// The "in a few hours" choice means the last 8 hours.
					value = new TimeSpan?(new TimeSpan(8, 0, 0));
				}
				else if (this.TimestampFilter == CGEventsViewModel.todayItem)
				{
					// Time elapsed since local midnight, covering events since the start of the
					// local day.
					value = new TimeSpan?(DateTime.UtcNow - DateTime.Today.ToUniversalTime());
				}
				else if (this.TimestampFilter == CGEventsViewModel.inADayItem)
				{
					// The "in a day" choice means the last 24 hours, unlike "today", which only
					// reaches back to local midnight.
					value = new TimeSpan?(new TimeSpan(1, 0, 0, 0));
				}
				// An empty combo selection and the "all" entry both pass a null code. The text
				// filters are passed exactly as entered, including null or empty.
				CGEventFilter filter = new CGEventFilter(value, (this.SeverityFilter == null) ? null : this.SeverityFilter.Value, this.ProjectNameFilter, (this.EventTypeFilter == null) ? null : this.EventTypeFilter.Value, (this.ItemTypeFilter == null) ? null : this.ItemTypeFilter.Value, this.ItemNameFilter, this.ConnectionNameFilter);
				// ListCGEvents is called synchronously inside the worker task, and each returned
				// record is wrapped for display.
				return (from e in this.serverProjectManager.ListCGEvents(filter)
				select new CGEventViewModel(e)).ToList<CGEventViewModel>();
			}).ConfigureAwait(true);
		}
		private void setupFilters()
		{
			// The first entry is "any time", which getEvents does not test for, so it leaves the
			// time window null.
			this.TimestampFilterItems = new string[]
			{
				CGEventsViewModel.anyTimeItem,
				CGEventsViewModel.inAFewHoursItem,
				CGEventsViewModel.todayItem,
				CGEventsViewModel.inADayItem
			};
			// Each list starts with the null "all" entry. Severity codes 0 to 2 use the same
			// resource keys as CGEventViewModel.Severity.
			this.SeverityFilterItems = new CGEventsViewModel.ComboBoxItemViewModel[]
			{
				new CGEventsViewModel.ComboBoxItemViewModel(null, CGEventsViewModel.allItem),
				new CGEventsViewModel.ComboBoxItemViewModel(new byte?(0), RentaZoResourceManager.Instance.GetString("CGEventViewModel.EventSeverities.Info")),
				new CGEventsViewModel.ComboBoxItemViewModel(new byte?(1), RentaZoResourceManager.Instance.GetString("CGEventViewModel.EventSeverities.Warning")),
				new CGEventsViewModel.ComboBoxItemViewModel(new byte?(2), RentaZoResourceManager.Instance.GetString("CGEventViewModel.EventSeverities.Error"))
			};
			// The event type codes 0 to 9 must stay in step with the switch in
			// CGEventViewModel.EventType.
			this.EventTypeFilterItems = new CGEventsViewModel.ComboBoxItemViewModel[]
			{
				new CGEventsViewModel.ComboBoxItemViewModel(null, CGEventsViewModel.allItem),
				new CGEventsViewModel.ComboBoxItemViewModel(new byte?(0), RentaZoResourceManager.Instance.GetString("CGEventViewModel.EventTypes.JobsBecameCompleted")),
				new CGEventsViewModel.ComboBoxItemViewModel(new byte?(1), RentaZoResourceManager.Instance.GetString("CGEventViewModel.EventTypes.JobsReadyForDelivery")),
				new CGEventsViewModel.ComboBoxItemViewModel(new byte?(2), RentaZoResourceManager.Instance.GetString("CGEventViewModel.EventTypes.JobDelivered")),
				new CGEventsViewModel.ComboBoxItemViewModel(new byte?(3), RentaZoResourceManager.Instance.GetString("CGEventViewModel.EventTypes.DeliveryFailed")),
				new CGEventsViewModel.ComboBoxItemViewModel(new byte?(4), RentaZoResourceManager.Instance.GetString("CGEventViewModel.EventTypes.OrderReceived")),
				new CGEventsViewModel.ComboBoxItemViewModel(new byte?(5), RentaZoResourceManager.Instance.GetString("CGEventViewModel.EventTypes.NewJobsWaiting")),
				new CGEventsViewModel.ComboBoxItemViewModel(new byte?(6), RentaZoResourceManager.Instance.GetString("CGEventViewModel.EventTypes.ProjectCreated")),
				new CGEventsViewModel.ComboBoxItemViewModel(new byte?(7), RentaZoResourceManager.Instance.GetString("CGEventViewModel.EventTypes.ContentImported")),
				new CGEventsViewModel.ComboBoxItemViewModel(new byte?(8), RentaZoResourceManager.Instance.GetString("CGEventViewModel.EventTypes.ProjectCreationFailed")),
				new CGEventsViewModel.ComboBoxItemViewModel(new byte?(9), RentaZoResourceManager.Instance.GetString("CGEventViewModel.EventTypes.ContentImportFailed"))
			};
			// The item type codes 0 to 3 must stay in step with the switch in
			// CGEventViewModel.ItemType.
			this.ItemTypeFilterItems = new CGEventsViewModel.ComboBoxItemViewModel[]
			{
				new CGEventsViewModel.ComboBoxItemViewModel(null, CGEventsViewModel.allItem),
				new CGEventsViewModel.ComboBoxItemViewModel(new byte?(0), RentaZoResourceManager.Instance.GetString("CGEventViewModel.ItemTypes.Connection")),
				new CGEventsViewModel.ComboBoxItemViewModel(new byte?(1), RentaZoResourceManager.Instance.GetString("CGEventViewModel.ItemTypes.Workflow")),
				new CGEventsViewModel.ComboBoxItemViewModel(new byte?(2), RentaZoResourceManager.Instance.GetString("CGEventViewModel.ItemTypes.Order")),
				new CGEventsViewModel.ComboBoxItemViewModel(new byte?(3), RentaZoResourceManager.Instance.GetString("CGEventViewModel.ItemTypes.Job"))
			};
		}
	}
}
