/*
 * Backs a translation-job view for one server. It holds a job list, a scope filter (all
 * connections, one connection or one connected project) and five commands on the selected jobs.
 * Initialize must run first: it stores the server URL, creates the job list and the remoting
 * managers, and resets the filter to the all-connections scope. Switching to the connection or
 * project scope loads that list once on a background task and then notifies the view. Each
 * selected-job command builds a CGSelectedJobCommand from a job-status filter, optional checks and
 * an action. The deliver, cancel and delete actions then reload the list with the current scope.
 */
namespace RentaZo.Project.ServerProject.CMSGateway
{
    using GalaSoft.MvvmLight.Command;
    using Bridarix.Utils.Application;
    using RentaZo.Common;
    using RentaZo.Common.Job;
    using RentaZo.Controls;
    using RentaZo.Controls.Job;
    using RentaZo.Controls.WPF.Common;
    using RentaZo.Networking.Client.CMSGateway;
    using RentaZo.Networking.Common.CMSGateway;
    using RentaZo.Networking.Common.ServerConfig;
    using RentaZo.Networking.Common.ServerProject;
    using System;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows.Forms;
    
    /// <summary>
    /// Implements IHasSelectedJobs by forwarding to the job list, and passes itself to each
    /// CGSelectedJobCommand it builds.
    /// </summary>
    internal class CGJobsViewModel : ViewModelBase, IHasSelectedJobs
    {
        // shared
        private readonly IHasParentForm parentFormHolder;
        private readonly IClosable closableWindow;
        /// <summary>
        /// Both managers stay null until Initialize is called with serverVersionIsOK true. The lazy
        /// loaders and the connector lookup in the import checks call them.
        /// </summary>
        private IServerProjectManager serverProjectManager = null;
        private IServerMainConfigManager serverConfigManager = null;
        /// <summary>
        /// Created by Initialize only for a non-empty URL. SelectedJobs, Jobs and refreshJobs all
        /// go through it, so they need that call first.
        /// </summary>
        private CGJobListWithFiltersViewModel jobs = null;
        private string serverUrl;
        
        // for filter
        private enum Scope { AllConnection, CMSConnection, RentaZoProject }
        /// <summary>
        /// Starts as AllConnection, the enum's default value, and only the three scope setters
        /// change it.
        /// </summary>
        private Scope scope;
        /// <summary>
        /// Null means not loaded yet. getConnections and getProjects fill these arrays once, and
        /// Initialize sets them back to null so a new server is reloaded.
        /// </summary>
        private CGConnectionViewModel[] connections = null;
        private CGConnectionViewModel selectedConnection;
        private CGConnectedProjectViewModel[] projects = null;
        private CGConnectedProjectViewModel selectedProject;
        
        /* ctor */
        
        public CGJobsViewModel(IHasParentForm parentFormHolder, IClosable closableWindow) {
            this.parentFormHolder = parentFormHolder;
            this.closableWindow = closableWindow;
            // The commands exist from construction, but their actions need Initialize to have set
            // up jobs and serverUrl.
            this.setupCommands();
        }
        
        /* IHasSelectedJobs */
        
        public CGTranslationJob[] SelectedJobs { get { return this.jobs.SelectedJobs; } }
        
        /* Commands */
        
        public RelayCommand RefreshJobs { get; private set; }
        public RelayCommand ImportToProject { get; private set; }
        public RelayCommand DeliverSelectedJobs { get; private set; }
        public RelayCommand CancelSelectedJobs { get; private set; }
        public RelayCommand DeleteSelectedJobs { get; private set; }
        
        private void setupCommands() {
            // Only RefreshJobs has a can-execute check. The other four rely on the predicates they
            // pass to CGSelectedJobCommand.
            this.RefreshJobs = new RelayCommand(this.refreshJobs, this.refreshJobsCanExecute);
            this.ImportToProject = new RelayCommand(this.importToProject);
            this.DeliverSelectedJobs = new RelayCommand(this.deliverSelectedJobs);
            this.CancelSelectedJobs = new RelayCommand(this.cancelSelectedJobs);
            this.DeleteSelectedJobs = new RelayCommand(this.deleteSelectedJobs);
        }
        
        private void refreshJobs() {
            // Turns the scope into two optional filters. All-connections passes (null, null).
            // Connection scope passes (connection Id, null). Project scope passes the project's
            // ConnectionId and ProjectGuid. It expects the selection for the current scope to be
            // set.
            Guid? serverConnectionId = null;
            Guid? projectGuid = null;
            if (this.scope == Scope.CMSConnection) {
                serverConnectionId = this.selectedConnection.Id;
            } else if (this.scope == Scope.RentaZoProject) {
                serverConnectionId = this.selectedProject.ConnectionId;
                projectGuid = this.selectedProject.ProjectGuid;
            }
            this.jobs.RefreshJobs(serverConnectionId, projectGuid);
        }
        
        private bool refreshJobsCanExecute() {
            // Refresh is allowed at once for all connections, and otherwise only after a
            // connection or project is picked. A scope value outside the three throws.
            switch (this.scope) {
            	case Scope.AllConnection:
            		return true;
            	case Scope.CMSConnection:
            		return this.selectedConnection != null;
            	case Scope.RentaZoProject:
            		return this.selectedProject != null;
            	default:
            		throw new Exception("Unexpected case.");
            }
        }
        
        private void importToProject() {
            // Opens the project-creation flow for the selected jobs on the main form's thread. The
            // predicates require one shared source language and connection, which is why the
            // action reads both from the first job.
            var cmds = new CGSelectedJobCommand(this, new CGCommandParams(nameof(ImportToProject), selectedJobs => {
                ThreadParentFormHelper.ApplicationMainForm.AsyncInvoke(() => {
                    ThreadParentFormHelper.ApplicationMainForm.Activate();
                    // Example: three jobs with targets de, de and fr give target languages [de,
                    // fr] and three job IDs.
                    RentaZo.Application.ClientApplication.Instance.OnNewCMSGatewayConnectedOnlineProject(this.serverUrl, new ProjectCreateFormCMSGatewayContext(
                        selectedJobs.First().ConnectionId,
                        selectedJobs.First().SourceLang,
                        selectedJobs.Select(j => j.TargetLang).Distinct().ToArray(),
                        selectedJobs.Select(j => j.TranslationJobId).ToArray()
                    ));
                });
            }) {
                // Cancelled jobs fail this filter, while every other status passes.
                JobFilterPredicate = job => job.Status != CGTranslationJobStatus.Cancelled,
                SelectedJobsPredicate = selectedJobs => {
                    // Nincs kijelölt job
                    if (selectedJobs.Count() == 0) {
                        return false;
                    }
                    // Nem ugyanolyan a source lang
                    string sourceLangSample = selectedJobs.First().SourceLang;
                    // First cannot throw here because an empty selection has already returned
                    // false.
                    if (!selectedJobs.All(j => j.SourceLang == sourceLangSample)) {
                        return false;
                    }
                    // Nem ugyanabból a connectionből valók
                    Guid connectionIdSample = selectedJobs.First().ConnectionId;
                    if (!selectedJobs.All(j => j.ConnectionId == connectionIdSample)) {
                        return false;
                    }
                    return true;
                },
                BeforeAction = selectedJobs => {
                    // CMS license check
                    if (!CGActivationChecker.HasCMSLicense(serverUrl)) {
                        // Each failed check shows its message and returns false, so later checks
                        // are not reached. The order is CMS license, connector license, PM
                        // compatibility, then the warning about jobs already in a project.
                        CGActivationChecker.DisplayMessageNoCMSLicense();
                        return false;
                    }
                    // CMS connector license check
                    var connectorInfo = 
                       (this.connections == null) ? this.serverConfigManager.GetCGConnection(selectedJobs.First().ConnectionId) :
                       this.connections.Single(c => c.Id == selectedJobs.First().ConnectionId).Model; 
                    // The connector info comes from the loaded connections when there are any, and
                    // Single then needs exactly one entry with the job's connection id. Otherwise
                    // it is fetched from the server config manager.
                    if (!CGActivationChecker.HasLicenseForCMSConnector(serverUrl, connectorInfo.Connector)) {
                        CGActivationChecker.DisplayMessageNoCMSConnectorLicense(connectorInfo.Connector.Name);
                        return false;
                    }
                    // PM compatibility check
                    var pmCompatibilityCheckResult = PMCompatibilityVersionCheckerInClient.CheckCompatibility(serverUrl, PMCompatibilityVersionChecker.Operation.OpenProject);
                    if (!pmCompatibilityCheckResult.VersionsAreCompatible) {
                        string caption = RentaZoResourceManager.Instance.GetString("PMCrossCompatibilityProblem.Caption");
                        string message = pmCompatibilityCheckResult.ErrorMessage;
                        MessageBox.Show(message, caption, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        return false;
                    }
					// Warn if already in project
                    Func<CGTranslationJob, bool> jobIsInDifferentProject = job => job.Status != CGTranslationJobStatus.New && job.Status != CGTranslationJobStatus.InProgress;
                    // Jobs that are neither New nor InProgress count as already in another
                    // project. Yes goes on, while No or Cancel return false.
                    if (selectedJobs.Any(jobIsInDifferentProject)) {
                        string caption = RentaZoResourceManager.Instance.GetString("CGTranslationJobStatusChecker.JobIsAlreadyInDifferentProject.Caption");
                        string message = RentaZoResourceManager.Instance.GetString("CGTranslationJobStatusChecker.JobIsAlreadyInDifferentProject.Message");
                        var dlgResult = MessageBox.Show(message, caption, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Warning);
                        if (dlgResult == DialogResult.No || dlgResult == DialogResult.Cancel) {
                            return false;
                        }
                    }

                    return true;
                }
            });
            // FullAction returns a delegate that is invoked straight away in this command handler.
            cmds.FullAction().Invoke();
        }
        
        private void deliverSelectedJobs() {
            // Exports the attached document content of the selected jobs back to the CMS client,
            // with one request entry per project, then reloads. The filter admits only jobs that
            // are not New, InProgress or Cancelled, and AskForConfirmation is set.
            var cmds = new CGSelectedJobCommand(this, new CGCommandParams(nameof(DeliverSelectedJobs), selectedJobs => {
                    // Export content from RentaZo project to CMSGW client
                    var projectsAndTheirDocuments = selectedJobs.GroupBy(j => j.AttachedMqDocument.ParentProject.ProjectGuid);
                    // Example: if jobs A and B are attached to documents of project P1 and job C
                    // to one of P2, there are two entries: P1 with the document GUIDs of A and B,
                    // and P2 with the GUID of C.
                    ExportContentToCGClientJob.Execute(parentFormHolder.GetParentForm(), serverUrl,
                        projectsAndTheirDocuments.Select(pj => 
                            new ExportContentToCGRequest.ProjectContentToBeExported(pj.Key, pj.Select(j => j.AttachedMqDocument.DocumentGuid).ToArray())).ToArray());
                    // Reloads with the current scope so the new statuses show.
                    this.refreshJobs();
                }) {
                    JobFilterPredicate = job => job.Status != CGTranslationJobStatus.New && job.Status != CGTranslationJobStatus.InProgress && job.Status != CGTranslationJobStatus.Cancelled,
                    AskForConfirmation = true
            });
            cmds.FullAction().Invoke();
        }
        
        private void cancelSelectedJobs() {
            // Sends one cancel request for all selected jobs, with a progress form owned by the
            // parent form, then reloads. Only Delivered jobs fail the filter.
            var cmds = new CGSelectedJobCommand(this, new CGCommandParams(nameof(CancelSelectedJobs), selectedJobs => {
                    var clientJob = new CancelCGTranslationJobsClientJob(this.serverUrl, new CancelTranslationJobsRequest(selectedJobs));
                    ClientJobExecuter.ExecuteWithProgressForm(clientJob, parentFormHolder.GetParentForm());
                    this.refreshJobs();
                }) {
                    JobFilterPredicate = job => job.Status != CGTranslationJobStatus.Delivered,
                    AskForConfirmation = true
            });
            cmds.FullAction().Invoke();
        }
        
        private void deleteSelectedJobs() {
            // Follows the cancel pattern with a delete request, but only Cancelled or Delivered
            // jobs pass the filter.
            var cmds = new CGSelectedJobCommand(this, new CGCommandParams(nameof(DeleteSelectedJobs), selectedJobs => {
                    var clientJob = new DeleteTranslationJobsClientJob(this.serverUrl, new DeleteTranslationJobsRequest(selectedJobs));
                    ClientJobExecuter.ExecuteWithProgressForm(clientJob, parentFormHolder.GetParentForm());
                    this.refreshJobs();
                }) {
                    JobFilterPredicate = job => job.Status == CGTranslationJobStatus.Cancelled || job.Status == CGTranslationJobStatus.Delivered,
                    AskForConfirmation = true
            });
            cmds.FullAction().Invoke();
        }
        
        
        /* Filter */
        
        private async void getConnections() {
            // This is async void, so the scope setter does not wait for it. A failure goes to the
            // exception handler and leaves connections null, and Connections is announced after
            // the await in both cases.
            if (this.connections != null) {
                return;
            }
            await Task.Factory.StartNew(() => {
                try {
                    this.connections = this.serverConfigManager.ListCGConnections().Select(c => new CGConnectionViewModel(c)).ToArray();
                } catch (Exception ex) {
                    ExceptionHandler.Instance.ProcessException(ex, true);
                }
            });
            this.RaisePropertyChanged(nameof(Connections));
        }
        
        private async void getProjects() {
            // Mirrors getConnections for the connected projects behind Projects.
            if (this.projects != null) {
                return;
            }
            await Task.Factory.StartNew(() => {
                try {
                    this.projects = this.serverProjectManager.ListCGConnectedProjects().Select(p => new CGConnectedProjectViewModel(p)).ToArray();
                } catch (Exception ex) {
                    ExceptionHandler.Instance.ProcessException(ex, true);
                }
            });
            this.RaisePropertyChanged(nameof(Projects));
        }
        
        public bool AllConnectionScope {
            get { return this.scope == Scope.AllConnection; }
            // A scope setter acts only on true; false leaves the scope unchanged. All three flags
            // are announced so each reflects the single scope. Example: with the scope at
            // AllConnection, setting CMSConnectionScope to true makes the scope CMSConnection and
            // starts getConnections, and AllConnectionScope then reads false.
            set {
                if (value) {
                    this.scope = Scope.AllConnection;
                }
                this.RaisePropertyChanged(nameof(AllConnectionScope));
                this.RaisePropertyChanged(nameof(CMSConnectionScope));
                this.RaisePropertyChanged(nameof(RentaZoProjectScope));
            }
        }
        
        public bool CMSConnectionScope {
            get { return this.scope == Scope.CMSConnection; }
            set {
                if (value) {
                    this.scope = Scope.CMSConnection;
                    // Loads the connections only the first time after Initialize. Later switches
                    // reuse the cached array.
                    this.getConnections();
                }
                this.RaisePropertyChanged(nameof(AllConnectionScope));
                this.RaisePropertyChanged(nameof(CMSConnectionScope));
                this.RaisePropertyChanged(nameof(RentaZoProjectScope));
            }
        }
        
        public bool RentaZoProjectScope {
            get { return this.scope == Scope.RentaZoProject; }
            set {
                if (value) {
                    this.scope = Scope.RentaZoProject;
                    // Loads the projects once after each Initialize, just as the connection scope
                    // does.
                    this.getProjects();
                }
                this.RaisePropertyChanged(nameof(AllConnectionScope));
                this.RaisePropertyChanged(nameof(CMSConnectionScope));
                this.RaisePropertyChanged(nameof(RentaZoProjectScope));
            }
        }
        
        public CGConnectionViewModel[] Connections { get { return this.connections; } }
        
        public CGConnectionViewModel SelectedConnection {
            get { return this.selectedConnection; }
            set {
                // Setting this to null, as Initialize does, makes refreshJobsCanExecute false in
                // connection scope.
                this.selectedConnection = value;
                this.RaisePropertyChanged(nameof(SelectedConnection));
            }
        }
        
        public CGConnectedProjectViewModel[] Projects { get { return this.projects; } }
        
        public CGConnectedProjectViewModel SelectedProject {
            get { return this.selectedProject; }
            set {
                this.selectedProject = value;
                this.RaisePropertyChanged(nameof(SelectedProject));
            }
        }
        
        public Func<object, string, bool> ConnectionFilterPredicate { get {
            // Returns a new delegate on each read. It casts the item to CGConnectionViewModel and
            // finds the search text, ignoring case, in Name or ClientName. For example, "shop"
            // matches a connection named "WebShop".
            return new Func<object, string, bool>((object connection, string searchString) => {
            	return (connection as CGConnectionViewModel).Name.ToLower().Contains(searchString.ToLower()) ||
            		(connection as CGConnectionViewModel).ClientName.ToLower().Contains(searchString.ToLower());
            });
        } }
        
        public Func<object, string, bool> ProjectFilterPredicate { get {
            // Uses the same lowercase substring match, but on ProjectName only, after casting the
            // item to CGConnectedProjectViewModel.
            return new Func<object, string, bool>((object connection, string searchString) => {
            	return (connection as CGConnectedProjectViewModel).ProjectName.ToLower().Contains(searchString.ToLower());
            });
        } }
        
        public CGJobListWithFiltersViewModel Jobs { get { return this.jobs; } }
        
        /* Jobs kezelése, initialize */
        
        public void Initialize(string serverUrl, bool serverVersionIsOK) {
            // jobs
            this.serverUrl = serverUrl;
            // A non-empty URL gets a fresh job list. An empty one only clears the items of the
            // existing list and keeps that object.
            if (!string.IsNullOrEmpty(serverUrl)) {
                this.jobs = new CGJobListWithFiltersViewModel(serverUrl, null);
                this.RaisePropertyChanged(nameof(Jobs));
            } else {
                if (this.jobs != null) {
                    this.jobs.Jobs.ClearItems();
                }
            }
            
            // server connection
            if (serverVersionIsOK) {
                // The managers are replaced only when the server version is accepted. Otherwise
                // the previous ones, or null, stay.
                this.serverProjectManager = RemotingObjectFactory.GetServerProjectManager(serverUrl);
                this.serverConfigManager = RemotingObjectFactory.GetServerMainConfigManager(serverUrl);
            }
            
            // filters
            this.connections = null;
            this.projects = null;
            this.AllConnectionScope = true;
            this.SelectedConnection = null;
            this.SelectedProject = null;
        }
        
    }
}
