/*
 * Shows the alerts of a set of projects in one of two modes: summary mode, with one item per
 * project that has alerts, when zero or several projects are selected; and details mode, with the
 * individual alert items, when exactly one project is selected. The constructor subscribes to the
 * proxy's AlertsDownloadedForServer event and requests alerts for the first project's server. When
 * that event arrives, the cached alerts are read into a dictionary keyed by project Id, and
 * RefreshState is queued on the dispatcher to rebuild CurrentItems, Title and Commands. Item view
 * models are attached to AlertDismissed when they are built, and detached when they are replaced,
 * dismissed or disposed.
 */
using DevExpress.XtraPrinting.Native ;
using GalaSoft.MvvmLight.Command ;
using RentaZo.Common;
using RentaZo.Controls ;
using RentaZo.Controls.WPF.Common ;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Project.ProjectList ;
using RentaZo.Project.ServerProject;

using System ;
using System.Collections.Generic ;
using System.Collections.ObjectModel ;
using System.Linq;
using System.Threading;
using System.Windows.Input ;
using System.Windows.Threading ;

namespace RentaZo.Project.TabDocuments.Dashboard.PM.Alerts
{
	public class AlertsViewModel : ViewModelBase, IDisposable, IAlertsViewModel
	{
		/// <summary>
		/// Guards the selection change, the mode rebuild in RefreshState and the nulling of alerts
		/// in SetFaultedState.
		/// </summary>
		private readonly object syncRoot = new object() ;
		private readonly IAlertDownloadProxy alertDownloadProxy ;

		/// <summary>
		/// Becomes true once a download has been handled, and is reset while the next one is read;
		/// before that, changing SelectedProjects does not start a reload.
		/// </summary>
		private bool alertsReady = false ;
		private bool canBeFiltered = false ;
		private string title ;
		private readonly List<BigCommand> summaryCommands ;
		private readonly List<BigCommand> detailsCommands ;

		public bool CanBeFiltered
		{
			get { return canBeFiltered ; }
			set { Set( nameof( CanBeFiltered ), ref canBeFiltered, value ) ; }
		}

		public string Title
		{
			get { return title ; }
			set { Set( nameof( Title ), ref title, value ) ; }
		}

		/// <summary>
		/// Computed from SummaryMode, so it changes with the selection without a notification of
		/// its own; RefreshState raises the change for Commands after each rebuild.
		/// </summary>
		public List<BigCommand> Commands
		{
			get
			{
				if( SummaryMode )
					return summaryCommands ;
				return detailsCommands ;
			}
		}

		private ObservableCollection<AlertsItemViewModelBase> currentItems ;
		public ObservableCollection<AlertsItemViewModelBase> CurrentItems
		{
			get { return currentItems ; }
			set
			{
				if( currentItems != value )
				{
					currentItems = value ;
					RaisePropertyChanged( nameof( CurrentItems ) ) ;
				}
			}
		}

		/// <summary>
		/// Replaced as a whole by each cache read, set to null when a fault occurs, and given a
		/// null entry for a project by DismissAll.
		/// </summary>
		private Dictionary<Guid, AlertCollection> alerts ;
		/// <summary>
		/// Holds the item view models last built for each project, so their Dismissed handlers can
		/// be detached and so AlertDismissed and DismissAll can remove them.
		/// </summary>
		private Dictionary<Guid, AlertItemViewModelCollection> alertViewModels ;


		private List<ProjectItemViewModel> projects ;
		private List<ProjectItemViewModel> selectedProjects ;
		public List<ProjectItemViewModel> SelectedProjects
		{
			get
			{ return selectedProjects ; }
			set
			{
				// The changing and changed notifications are raised inside the lock, so
				// RefreshState cannot read a selection that is only half switched.
				lock( syncRoot )
				{
					RaisePropertyChanging( nameof( SelectedProjects ) ) ;
					selectedProjects = value ;
					RaisePropertyChanged( nameof( SelectedProjects ) ) ;
				}
				// Reloads from the server rather than just rebuilding, so the new selection is
				// shown with fresh alerts.
				if( alertsReady )
				{ LoadAlertsAsync() ; }
			}
		}

        public ProjectItemViewModel SelectedProject
        {
            // Non-null only when exactly one project is selected; with 0 or 2 selected it is null,
            // and that makes SummaryMode true.
            get { return SelectedProjects != null && SelectedProjects.Count > 0 && SelectedProjects.Count <= 1 ? SelectedProjects[0] : null ; }
        }

	    public bool HasSelectedProject
	    {
	        get { return SelectedProjects != null && SelectedProjects.Count > 0; }
	    }

        public bool SummaryMode
        {
            get { return SelectedProject == null ; }
        }

		private bool isFaulted ;

		public bool IsFaulted
		{
			get { return isFaulted ; }
			set
			{ Set( nameof( IsFaulted ), ref isFaulted, value ) ; }
		}

		private CancellationTokenSource tokenSource ;
		private Dispatcher myHackedDispatcher ;

		internal AlertsViewModel( IAlertDownloadProxy alertDownloadProxy, IEnumerable<ProjectItemViewModel> serverProjects, Dispatcher hackedDispatcher )
		{
			this.alertDownloadProxy = alertDownloadProxy ;
			// Stays busy until the first download has been handled and a mode has been built.
			IsBusy = true ;

			projects = serverProjects.ToList() ;
			currentItems = new ObservableCollection<AlertsItemViewModelBase>() ;
			alerts = new Dictionary<Guid, AlertCollection>() ;
			alertViewModels = new Dictionary<Guid, AlertItemViewModelCollection>() ;
			myHackedDispatcher = hackedDispatcher ;


            // Set up commands
            summaryCommands = new List<BigCommand>()
            {
                new BigCommand()
                {
                    Text = RentaZoResourceManager.Instance.GetString( "Dashboard.Alerts.Commands.CloseAlerts" ),
                    Command = new RelayCommand( RaiseCloseClicked ),
                    Icon = ImageProviderProxy.LoadAndFreezeBitmapImage( "pack://application:,,,/RentaZo.Controls;component/Resources/Alerts-WPF/Close.png"  )
                }
            } ;
            detailsCommands = new List<BigCommand>()
            {
                new BigCommand()
                {
                    Text = RentaZoResourceManager.Instance.GetString( "Dashboard.Alerts.Commands.Open" ),
                    Command = new RelayCommand( OpenProject ),
                    Icon = ImageProviderProxy.LoadAndFreezeBitmapImage( "pack://application:,,,/RentaZo.Controls;component/Resources/Alerts-WPF/OpenManage.png" )
                },
                new BigCommand()
                {
                    Text = RentaZoResourceManager.Instance.GetString( "Dashboard.Alerts.Commands.DismissAll" ),
                    Command = new RelayCommand( DismissAll, DismissallAllEnabled ),
                    Icon = ImageProviderProxy.LoadAndFreezeBitmapImage( "pack://application:,,,/RentaZo.Controls;component/Resources/Alerts-WPF/DismissAll.png" )
                }
            } ;


			// Subscribing before LoadAlertsAsync means a completion raised during GetAlertsAsync
			// still reaches the handler.
			this.alertDownloadProxy.AlertsDownloadedForServer += OnAlertsDownloaded ;
			LoadAlertsAsync() ;
		}

		public void Cleanup()
		{
			alertDownloadProxy.AlertsDownloadedForServer -= OnAlertsDownloaded ;
		}

		/// <summary>
		/// Cancels and replaces the token source, then asks the proxy for the alerts of the first
		/// project's server only; the result comes back through OnAlertsDownloaded, not as a return
		/// value. With no projects, nothing is requested.
		/// </summary>
		private void LoadAlertsAsync()
		{
			CancelLoad() ;
			tokenSource = new CancellationTokenSource() ;

			if( projects == null || projects.Count == 0 )
			{ return ; }

			var firstproject = projects.First() ;


			alertDownloadProxy.GetAlertsAsync( firstproject.ServerAddress ) ;

		}

		/// <summary>
		/// On success, reads the cache for the first project's server address; a failed download
		/// goes through SetFaultedState instead.
		/// </summary>
		private void OnAlertsDownloaded( string serverAddress, Exception exception = null)
		{
            if( exception == null )
            {
                IsFaulted = false ;
                IsBusy = true ;
                alertsReady = false ;

                if( projects == null || projects.Count == 0 )
                {
                    return ;
                }

                var firstproject = projects.First() ;
               
                try
                {
                    alerts = alertDownloadProxy.GetAlertsFromCache( firstproject.ServerAddress ) ;
                }
                catch
                {
                    SetFaultedState() ;
                }
                
                alertsReady = true ;
                // Queued through the dispatcher so that CurrentItems and the other bound
                // properties are rebuilt on that dispatcher's thread.
                myHackedDispatcher.BeginInvoke( new Action( RefreshState ) ) ;
            }
            else
            {
                SetFaultedState() ;
            }
		}

		/// <summary>
		/// Calling it again when no source exists does nothing.
		/// </summary>
		public void CancelLoad()
		{
			if( tokenSource != null )
			{
				tokenSource.Cancel() ;
				tokenSource.Dispose() ;
				tokenSource = null ;
			}
		}

		/// <summary>
		/// The mode is chosen from SelectedProject, so a selection of several projects is shown as
		/// a summary of those projects.
		/// </summary>
		private void RefreshState()
		{
			lock( syncRoot )
			{
				if( SelectedProject == null )
				{
					SetSummaryMode() ;
				}
				else
				{
					SetDetailsMode() ;
				}
                RaisePropertyChanged( nameof( Commands ) );
			}
		}

		private void SetSummaryMode()
		{
			IsBusy = true ;
			CanBeFiltered = false ;
			Title = RentaZoResourceManager.Instance.GetString( "Dashboard.Alerts.SummaryMode.Title" ) ;

			var viewModels = new ObservableCollection<AlertsItemViewModelBase>() ;

		    // For example, with two projects selected only those two are scanned; with none
		    // selected, every project passed to the constructor is scanned.
		    var projectsToConsider = HasSelectedProject ? SelectedProjects : projects;
            // If we have selected projects, consider only those. Otherwise, consider all of the (filtered) projects.
			foreach( var p in projectsToConsider )
			{
				// A project whose alert list is missing or empty gets no summary row.
				if( HasAlerts( p ) )
				{ viewModels.Add( new AlertsSummaryItemViewModel( GetCollection( p ), p ) ) ; }
			}

			CurrentItems = viewModels ;
			IsBusy = false ;
		}

		/// <summary>
		/// True only when the dictionary exists, holds an entry for the project Id, and that entry
		/// has at least one alert.
		/// </summary>
		private bool HasAlerts( ProjectItemViewModel project )
		{
			return alerts != null &&
				   alerts.ContainsKey( project.Id ) &&
				   alerts[ project.Id ].Count > 0 ;
		}

		/// <summary>
		/// Each call builds fresh item view models from the project's alerts. It detaches the
		/// handlers of the previous set first, so a project never has two sets raising
		/// AlertDismissed. A project without an entry gets an empty collection that is not stored.
		/// </summary>
		private AlertItemViewModelCollection GetCollection( ProjectItemViewModel project )
		{
			if( alerts == null || !alerts.ContainsKey( project.Id ) )
			{ return new AlertItemViewModelCollection() ; }

			// Unsubscribe the existing view models from AlertDismissed before creating new ones.
			if( alertViewModels.ContainsKey( project.Id ) )
			{ UnsubscribeAlertItemsFromAlertDismissed( alertViewModels[ project.Id ] ) ; }

			var viewModels = AlertItemViewModelFactory.CreateViewModels( alerts[ project.Id ], project ) ;
			SubscribeAlertItemsToAlertDismissed( viewModels ) ;


			// Store the current items to be able to dismiss them later.
			alertViewModels[ project.Id ] = viewModels ;

			return viewModels ;
		}

		private void SubscribeAlertItemsToAlertDismissed( IEnumerable<AlertsDetailsItemViewModel> alertItems )
		{
			if( alertItems != null )
			{ alertItems.ToList().ForEach( vm => vm.Dismissed += AlertDismissed ) ; }
		}

		private void UnsubscribeAlertItemsFromAlertDismissed( IEnumerable<AlertsDetailsItemViewModel> alertItems )
		{
			if( alertItems != null )
			{ alertItems.ToList().ForEach( vm => vm.Dismissed -= AlertDismissed ) ; }
		}

		/// <summary>
		/// Requires exactly one selected project, since GetSelectedProject throws otherwise; the
		/// project name fills the placeholder of the localized title.
		/// </summary>
		private void SetDetailsMode()
		{
			IsBusy = true ;
			CanBeFiltered = true ;
			var project = GetSelectedProject() ;
			Title = string.Format( RentaZoResourceManager.Instance.GetString( "Dashboard.Alerts.DetailsMode.Title" ), project.Name ) ;

			CurrentItems = CreateProjectAlertsViewModels( project ) ;

			IsBusy = false ;
		}

		/// <summary>
		/// Copies the project's items into a collection typed to the base item class, which is the
		/// type CurrentItems holds.
		/// </summary>
		private ObservableCollection<AlertsItemViewModelBase> CreateProjectAlertsViewModels( ProjectItemViewModel project )
		{
			var exchangeItems = new ObservableCollection<AlertsItemViewModelBase>() ;
			var viewModels = GetCollection( project ) ;
			viewModels.ForEach( alert => exchangeItems.Add( alert ) ) ;
			return exchangeItems ;
		}

		/// <summary>
		/// The alerts are cleared under the lock at once, but clearing CurrentItems is queued on
		/// the dispatcher because the collection is bound; IsFaulted and IsBusy are set straight
		/// away.
		/// </summary>
		private void SetFaultedState()
		{
			lock( syncRoot )
			{ alerts = null ; }
			myHackedDispatcher.BeginInvoke( new Action( () => CurrentItems.Clear() ) ) ;
			IsFaulted = true ;
			IsBusy = false ;
		}

		/// <summary>
		/// Sent from the viewmodel when the user clicks Close Alerts at the summary page.
		/// </summary>
		public event Action CloseClicked ;

		private void RaiseCloseClicked()
		{
			if( CloseClicked != null )
			{ CloseClicked() ; }
		}

		private void OpenProject()
		{
			var project = GetSelectedProject() ;
			if( project == null )
			{ return ; }

			project.CommandHandler.Open( project, null ) ;
		}

		/// <summary>
		/// Removes the item from the screen and from the stored view models, then removes every
		/// alert whose Id is listed in the item's AlertGuids, so that HasAlerts and
		/// DismissallAllEnabled reflect the dismissal. Depends on details mode, because
		/// GetSelectedProject throws in summary mode.
		/// </summary>
		private void AlertDismissed( AlertsDetailsItemViewModel viewModel )
		{
			var project = GetSelectedProject() ;
			viewModel.Dismissed -= AlertDismissed ;
			CurrentItems.Remove( viewModel ) ;
			alertViewModels[ project.Id ].Remove( viewModel ) ;

			foreach( var id in viewModel.AlertGuids )
			{ alerts[ project.Id ].RemoveAll( a => a.Id == id ) ; }
		}

		/// <summary>
		/// Serves as the CanExecute of Dismiss All, which is only in the details commands; it is
		/// false once DismissAll has set the project's entry to null.
		/// </summary>
		private bool DismissallAllEnabled()
		{
			var project = GetSelectedProject() ;
			return alerts != null &&
				   alerts.ContainsKey( project.Id ) &&
				   alerts[ project.Id ] != null &&
				   alerts[ project.Id ].Count > 0 ;
		}

		/// <summary>
		/// The server call is made with the alert Ids before the local state is cleared. Afterwards
		/// the handlers are detached, the screen and the stored view models are emptied, and the
		/// project's entry is set to null so Dismiss All becomes disabled.
		/// </summary>
		private void DismissAll()
		{
			var project = GetSelectedProject() ;
			var projectAlerts = alerts[ project.Id ] ;

			if( projectAlerts == null || projectAlerts.Count == 0 )
			{ return ; }

			// Spin off a call to the server.
			alertDownloadProxy.DismissAlerts( project.ServerAddress, projectAlerts.Select( s => s.Id ) ) ;

			// Unsubscribe the item view models
			UnsubscribeAlertItemsFromAlertDismissed( alertViewModels[ project.Id ] ) ;
			// Clear the screen.
			CurrentItems.Clear() ;
			// Remove all item models
			alertViewModels[ project.Id ].Clear() ;
			// Set the alert collection to null.
			alerts[ project.Id ] = null ;
		}

		/// <summary>
		/// Throws InvalidOperationException unless exactly one project is selected.
		/// </summary>
		private ProjectItemViewModel GetSelectedProject()
		{
			var project = SelectedProject ;
			if( project == null )
			{
				throw new InvalidOperationException( "This function cannot be called in summary mode." ) ;
			}
			return project ;
		}

		/// <summary>
		/// Cancels any load, detaches the Dismissed handlers of the details items currently shown,
		/// and stops listening to the proxy.
		/// </summary>
		public void Dispose()
		{
			CancelLoad() ;
			UnsubscribeAlertItemsFromAlertDismissed( CurrentItems?.OfType<AlertsDetailsItemViewModel>() ) ;
			alertDownloadProxy.AlertsDownloadedForServer -= OnAlertsDownloaded ;
		}

		/// <summary>
		/// Each read returns a new command that starts the same load as the constructor does.
		/// </summary>
		public ICommand RetryCommand
		{
			get
			{ return new RelayCommand( LoadAlertsAsync ) ; }
		}
	}
}
