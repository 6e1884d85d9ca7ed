/*
 * Drives a WPF view for editing the auto-import workflows attached to CMS gateway connections on a
 * server. Initialize loads project managers, published project templates and connections through
 * remoting managers on background tasks, then restores the previous connection and workflow
 * selection by connection id and workflow name. Selecting a workflow rebuilds an editable detail
 * object in setWorkflowDetails, and the commands edit that object's target languages. Save and
 * delete build a whole new AutoImportSettings array for the selected connection, send it to the
 * server and then reload everything through Initialize. Template data is fetched on demand and
 * cached per template guid; getTemplateData is handed to the detail and connection view models as
 * a callback.
 */
using GalaSoft.MvvmLight.Command;
using Bridarix.Utils.Application;
using RentaZo.Common;
using RentaZo.Common.ResFx;
using RentaZo.Common.Telemetry;
using RentaZo.Controls;
using RentaZo.Controls.WPF.Common;
using RentaZo.Networking.Client.CMSGateway;
using RentaZo.Networking.Common;
using RentaZo.Networking.Common.CMSGateway;
using RentaZo.Networking.Common.Security;
using RentaZo.Networking.Common.ServerConfig;
using RentaZo.Project.ProjectTemplate.ResourceEditor;
using RentaZo.Security;
using RentaZo.TranslationEnvironment;
using RentaZo.TranslationEnvironment.ProjectTemplate;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace RentaZo.Project.ServerProject.CMSGateway {
    internal class CGWorkflowAutomationViewModel : ViewModelBase {
        /// <summary>
        /// These three remoting managers stay null until Initialize runs with serverVersionIsOK
        /// true. The command handlers and getTemplateData call them without checking.
        /// </summary>
        ISecurityManager securityManager;
        IServerMainConfigManager serverConfigManager;
        Common.ResFx.IServerResourceManager resourceManager;

        List<UserInfo> projectManagers;
        /// <summary>
        /// The session's own user, looked up among the loaded project managers. It is the default
        /// project manager for a new workflow and is null when that user is not in the list.
        /// </summary>
        UserInfo currentUser;
        List<ResourceInfo> projectTemplates;
        List<CGConnectionWithAutoImportSettingsViewModel> connections;
        UserInfo selectedProjectManager;
        CGConnectionWithAutoImportSettingsViewModel selectedConnection;
        CGAutoImportWorkflowViewModel selectedWorkflow;
        CGAutoImportWorkflowDetailedViewModel workflowDetails;
        /// <summary>
        /// Keyed by template guid. Initialize clears it on each server reload so templates loaded
        /// earlier are fetched again.
        /// </summary>
        Dictionary<Guid, AutoImportWorkflowTemplateData> templateDataCache;
        /// <summary>
        /// Kept so saveAutoImportSettings can reload from the same server after writing.
        /// </summary>
        string serverUrl;

        public CGWorkflowAutomationViewModel() {
            projectManagers = new List<UserInfo>();
            projectTemplates = new List<ResourceInfo>();
            connections = new List<CGConnectionWithAutoImportSettingsViewModel>();
            templateDataCache = new Dictionary<Guid, AutoImportWorkflowTemplateData>();

            setupCommands();
        }

        public List<CGConnectionWithAutoImportSettingsViewModel> Connections { get { return connections; } }

        public CGConnectionWithAutoImportSettingsViewModel SelectedConnection {
            get { return selectedConnection; }
            // The setter tries to keep the workflow with the same name on the new connection. For
            // example, with "A" selected, switching to a connection with "A" and "B" keeps "A",
            // while a connection without "A" leaves no workflow. With no previous workflow, the
            // first workflow of the new connection is chosen.
            set {
                selectedConnection = value;
                RaisePropertyChanged("ConnectionSelected");

                CGAutoImportWorkflowViewModel sw = null;
                if (selectedConnection != null) {
                    if (selectedWorkflow != null) {
                        sw = selectedConnection.Workflows.SingleOrDefault(w => {
                            return w.Name == selectedWorkflow.Name;
                        });
                    }

                    if ((selectedWorkflow == null) && (selectedConnection.Workflows.Count > 0)) {
                        sw = selectedConnection.Workflows.First();
                    }
                }

                RaisePropertyChanged("SelectedConnection");
                RaisePropertyChanged("Workflows");
                // This assigns through the property, not the field, so the detail object is
                // rebuilt for the new choice.
                SelectedWorkflow = sw;
            }
        }

        public bool ConnectionSelected { get { return selectedConnection != null; } }

        public List<CGAutoImportWorkflowViewModel> Workflows {
            // With no connection, a new empty list is returned each time so the binding never sees
            // null.
            get { return SelectedConnection != null ? SelectedConnection.Workflows : new List<CGAutoImportWorkflowViewModel>(); }
        }

        public CGAutoImportWorkflowViewModel SelectedWorkflow {
            get { return selectedWorkflow; }
            set {
                selectedWorkflow = value;
                RaisePropertyChanged("SelectedWorkflow");
                // Rebuilding the details drops any unsaved edits made in the previous detail
                // object.
                setWorkflowDetails();
            }
        }

        public CGAutoImportWorkflowDetailedViewModel WorkflowDetails { get { return workflowDetails; } }

        public List<UserInfo> ProjectManagers { get { return projectManagers; } }

        public UserInfo SelectedProjectManager {
            get { return selectedProjectManager; }
            set {
                selectedProjectManager = value;
                RaisePropertyChanged("SelectedProjectManager");
            }
        }

        public List<ResourceInfo> ProjectTemplates { get { return projectTemplates; } }

        public bool AddLanguageEnabled {
            // This is true while fewer targets are chosen than the connection offers. For example,
            // 3 of 5 gives true, and 5 of 5 gives false. It reads both objects directly, so it is
            // only meaningful once a connection and details exist.
            get { return workflowDetails.TargetLanguages.Count < selectedConnection.TargetLanguages.Count; }
        }

        public RelayCommand AddNewWorkflowCommand { get; private set; }

        public RelayCommand DeleteSelectedWorkflowCommand { get; private set; }

        public RelayCommand SaveWorkflowCommand { get; private set; }

        public RelayCommand CancelEditWorkflowCommand { get; private set; }

        public RelayCommand AddTargetLanguageCommand { get; private set; }

        public RelayCommand AddAllTargetLanguagesCommand { get; private set; }

        public RelayCommand RemoveTargetLanguagesCommand { get; private set; }

        public RelayCommand ReviewTemplateSettingsCommand { get; private set; }

        /// <summary>
        /// Only the delete command has a can-execute check, which requires a selected workflow. The
        /// other handlers run whenever they are invoked.
        /// </summary>
        void setupCommands() {
            AddNewWorkflowCommand = new RelayCommand(addNewWorkflow);
            DeleteSelectedWorkflowCommand = new RelayCommand(deleteSelectedWorkflow, () => selectedWorkflow != null);
            SaveWorkflowCommand = new RelayCommand(saveWorkflow);
            CancelEditWorkflowCommand = new RelayCommand(cancelEditWorkflow);
            AddTargetLanguageCommand = new RelayCommand(addTargetLanguage);
            AddAllTargetLanguagesCommand = new RelayCommand(addAllTargetLanguages);
            RemoveTargetLanguagesCommand = new RelayCommand(removeTargetLanguages);
            ReviewTemplateSettingsCommand = new RelayCommand(reviewTemplateSettings);
        }

        /// <summary>
        /// With a workflow selected, this copies its values into a fresh detail object and clears
        /// the selection, so the next save treats the copy as a new workflow. With nothing
        /// selected, it saves the current details as a new workflow straight away.
        /// </summary>
        void addNewWorkflow() {
            if (SelectedWorkflow != null) {
                workflowDetails = new CGAutoImportWorkflowDetailedViewModel(selectedWorkflow.Model.Name,
                    selectedConnection.SourceLanguages,
                    new Languages.Language(selectedWorkflow.Model.SourceLanguage),
                    selectedWorkflow.Model.TargetLanguages.Select(l => new Languages.Language(l)).ToList(),
                    projectTemplates.SingleOrDefault(t => t.Guid == selectedWorkflow.Model.ProjectTemplateGuid),
                    projectManagers.SingleOrDefault(p => p.Sid.Guid == selectedWorkflow.Model.ProjectManagerGuid),
                    getTemplateData);
                // The field is set instead of the property because the property's setter would
                // call setWorkflowDetails and replace the copy just built.
                selectedWorkflow = null;
                RaisePropertyChanged("SelectedWorkflow");
                RaisePropertyChanged("WorkflowDetails");
            } else {
                saveWorkflow();
            }
        }

        void deleteSelectedWorkflow() {
            string caption = RentaZoResourceManager.Instance.GetString("CGWorkflowAutomationViewModel.DeleteCMSWorkflow.Caption");
            string message = RentaZoResourceManager.Instance.GetString("CGWorkflowAutomationViewModel.DeleteCMSWorkflow.Message");
            // Only Yes deletes; No and Cancel both leave the settings unchanged.
            if (MessageBox.Show(message, caption, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question) == DialogResult.Yes) {
                // The remaining workflows are every entry whose name differs from the selected one
                // by exact, case-sensitive comparison. The server receives that full list, not a
                // single delete.
                AutoImportSettings autoImportSettings = new AutoImportSettings(selectedConnection.Model.AutoImportSettings.AutoImportWorkflows
                    .Where(w => w.Name != selectedWorkflow.Model.Name)
                    .ToArray());
                saveAutoImportSettings(autoImportSettings);
            }
        }

        /// <summary>
        /// The checks run in a fixed order, and the first failure shows its message and returns, so
        /// at most one problem is reported per attempt.
        /// </summary>
        void saveWorkflow() {
            string caption = RentaZoResourceManager.Instance.GetString("CGWorkflowAutomationViewModel.SaveCMSWorkflow.Caption");

            // validate workflow
            if (string.IsNullOrEmpty(workflowDetails.Name)) {
                string message = RentaZoResourceManager.Instance.GetString("CGWorkflowAutomationViewModel.SaveCMSWorkflow.NameIsNotSpecified");
                MessageBox.Show(message, caption, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            if (workflowDetails.SourceLanguage == null) {
                string message = RentaZoResourceManager.Instance.GetString("CGWorkflowAutomationViewModel.SaveCMSWorkflow.SourceLanguageIsNotSpecified");
                MessageBox.Show(message, caption, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            if (workflowDetails.TargetLanguages.Count == 0) {
                string message = RentaZoResourceManager.Instance.GetString("CGWorkflowAutomationViewModel.SaveCMSWorkflow.TargetLanguagesAreNotSpecified");
                MessageBox.Show(message, caption, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            if (workflowDetails.ProjectTemplate == null) {
                string message = RentaZoResourceManager.Instance.GetString("CGWorkflowAutomationViewModel.SaveCMSWorkflow.ProjectTemplateIsNotSpecified");
                MessageBox.Show(message, caption, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            if (workflowDetails.ProjectManager == null) {
                string message = RentaZoResourceManager.Instance.GetString("CGWorkflowAutomationViewModel.SaveCMSWorkflow.ProjectManagerIsNotSpecified");
                MessageBox.Show(message, caption, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            // When editing, the workflow's old entry is left out so the saved entry replaces it. A
            // new workflow (selectedWorkflow null) keeps all entries. The exclusion compares names
            // exactly, but the duplicate check below ignores case. So renaming the edited workflow
            // from "Main" to "main" passes, while "main" clashing with a different workflow's
            // "MAIN" is rejected.
            List<AutoImportWorkflow> existingWorkflows = selectedConnection.Model.AutoImportSettings.AutoImportWorkflows
                .Where(w => selectedWorkflow == null || !w.Name.Equals(selectedWorkflow.Model.Name))
                .ToList();

            if (existingWorkflows.Any(w => w.Name.Equals(workflowDetails.Name, StringComparison.InvariantCultureIgnoreCase))) {
                string message = RentaZoResourceManager.Instance.GetString("CGWorkflowAutomationViewModel.SaveCMSWorkflow.WorkflowWithTheSameNameAlreadyExists");
                MessageBox.Show(message, caption, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            // Each chosen target is checked against the other workflows for the same
            // source-to-target pair. For example, source en with targets de and fr, against an
            // existing en workflow with de and it, reports "en - de" only.
            List<string> conflictingLanguagePairs = new List<string>();
            foreach (Languages.Language targetLanguage in workflowDetails.TargetLanguages) {
                if (existingWorkflows.Any(w => w.SourceLanguage == workflowDetails.SourceLanguage.LangCode && w.TargetLanguages.Contains(targetLanguage.LangCode))) {
                    conflictingLanguagePairs.Add(targetLanguage.LangCode);
                }
            }
            if (conflictingLanguagePairs.Count > 0) {
                string message = string.Format(RentaZoResourceManager.Instance.GetString("CGWorkflowAutomationViewModel.SaveCMSWorkflow.WorkflowWithTheSameLanguagePairAlreadyExists"),
                    string.Join(", ", conflictingLanguagePairs.Select(l => string.Format("{0} - {1}", workflowDetails.SourceLanguage.LangCode, l))));
                MessageBox.Show(message, caption, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            // save workflow
            existingWorkflows.Add(new AutoImportWorkflow(
                workflowDetails.Name,
                workflowDetails.SourceLanguage.LangCode,
                workflowDetails.TargetLanguages.Select(l => l.LangCode).ToArray(),
                workflowDetails.ProjectManager.Sid.Guid,
                workflowDetails.ProjectTemplate.Guid));
            AutoImportSettings autoImportSettings = new AutoImportSettings(existingWorkflows.ToArray());

            saveAutoImportSettings(autoImportSettings);
        }

        void cancelEditWorkflow() {
            setWorkflowDetails();
        }

        void addTargetLanguage() {
            // The dialog offers the connection's targets minus the current source language, or all
            // of them when no source is set. The chosen code comes back in form.Tag.
            using (CGLanguageSelector form = new CGLanguageSelector(selectedConnection.TargetLanguages
                    .Where(l => l.LangCode != workflowDetails.SourceLanguage?.LangCode)
                    .Select(l => l.LangCode)
                    .ToArray())) {
                if (form.ShowDialog() == DialogResult.OK) {
                    // Union drops an entry already present according to Language's equality and
                    // keeps the existing order, with the new language last. A new list is assigned
                    // instead of changing the old one, so the detail object's setter runs.
                    workflowDetails.TargetLanguages = workflowDetails.TargetLanguages
                        .Union(new List<Languages.Language> { new Languages.Language(form.Tag.ToString()) })
                        .ToList();
                }
            }
        }

        void addAllTargetLanguages() {
            // This replaces the whole list with every connection target except the source,
            // discarding the earlier picks and their order.
            workflowDetails.TargetLanguages = SelectedConnection.TargetLanguages
                .Where(l => l.LangCode != workflowDetails.SourceLanguage?.LangCode).ToList();
        }

        void removeTargetLanguages() {
            // Nothing happens unless at least one target is selected in the detail view. The kept
            // languages are those not found in the selection.
            if (workflowDetails.SelectedTargetLanguages != null && workflowDetails.SelectedTargetLanguages.Count > 0) {
                workflowDetails.TargetLanguages = workflowDetails.TargetLanguages
                    .Where(l => !workflowDetails.SelectedTargetLanguages.Contains(l)).ToList();
            }
        }

        void reviewTemplateSettings() {
            // The cache is read directly, so this needs getTemplateData to have already loaded the
            // chosen template's guid, for example through the detail view model that receives the
            // callback.
            if (workflowDetails.ProjectTemplate != null) {
                using (ProjectTemplateOverviewDisplayForm frm = new ProjectTemplateOverviewDisplayForm()) {
                    AutoImportWorkflowTemplateData templateData = templateDataCache[workflowDetails.ProjectTemplate.Guid];
                    string htmlData = templateData.TemplateData.SaveAsStaticHTML(templateData.Name,
                        ProjectTemplateViewModes.None, true, true, true);
                    frm.SetContent(htmlData);
                    frm.ShowDialog();
                }
            }
        }

        /// <summary>
        /// Because this is async void, callers cannot await it. The lists are replaced with empty
        /// ones first, so a failed load or a bad server version leaves the view empty. The old
        /// selectedConnection and selectedWorkflow are read below to restore the selection before
        /// the properties are reassigned at the end.
        /// </summary>
        public async void Initialize(string serverUrl, bool serverVersionIsOK) {
            this.serverUrl = serverUrl;
            currentUser = null;
            projectManagers = new List<UserInfo>();
            projectTemplates = new List<ResourceInfo>();
            connections = new List<CGConnectionWithAutoImportSettingsViewModel>();
            CGConnectionWithAutoImportSettingsViewModel newSelectedConnection = null;
            CGAutoImportWorkflowViewModel newSelectedWorkflow = null;

            if (serverVersionIsOK) {
                IsBusy = true;
                try {
                    serverConfigManager = RemotingObjectFactory.GetServerMainConfigManager(serverUrl);
                    securityManager = RemotingObjectFactory.GetSecurityManager(serverUrl);
                    resourceManager = RemotingObjectFactory.GetServerServerResourceManager(serverUrl);

                    // Clearing the cache before the lists reload means template data is fetched
                    // fresh from the server on its next use.
                    templateDataCache.Clear();

                    projectManagers = await getProjectManagers();
                    // This matches the session's user sid for this server against the sid guid of
                    // each loaded project manager.
                    currentUser = projectManagers.SingleOrDefault(u => u.Sid.Guid == ClientSessionManager.Instance.GetServerInfo(serverUrl).UserSid);
                    // Templates and managers are assigned before connections are built. The
                    // connection view models' callbacks read these fields to resolve names.
                    projectTemplates = await getProjectTemplates();
                    connections = await getConnections();

                    // If the previously selected connection is gone, nothing is selected. The
                    // fallback to the first connection applies only when nothing was selected
                    // before.
                    if (selectedConnection != null) {
                        newSelectedConnection = connections.SingleOrDefault(c => {
                            return c.Model.Connection.Id == selectedConnection.Model.Connection.Id;
                        });
                    }

                    if ((selectedConnection == null) && (connections.Count > 0)) {
                        newSelectedConnection = connections.First();
                    }

                    if (newSelectedConnection != null) {
                        // The same rule as the SelectedConnection setter applies: keep a workflow
                        // with the same name, or take the first one when none was selected.
                        if (selectedWorkflow != null) {
                            newSelectedWorkflow = newSelectedConnection.Workflows.SingleOrDefault(w => {
                                return w.Name == selectedWorkflow.Name;
                            });
                        }

                        if ((selectedWorkflow == null) && (newSelectedConnection.Workflows.Count > 0)) {
                            newSelectedWorkflow = newSelectedConnection.Workflows.First();
                        }
                    }
                } catch (Exception exc) {
                    // The exception goes to the shared handler and loading stops. The lists
                    // already assigned stay as they are, and the finally block still clears
                    // IsBusy.
                    ExceptionHandler.Instance.ProcessException(exc, true);
                } finally {
                    IsBusy = false;
                }
            }

            // Notifications and selection happen after loading, and also when the version check
            // failed. The SelectedConnection setter picks a workflow itself, so assigning
            // SelectedWorkflow afterwards rebuilds the details a second time with the restored
            // choice.
            RaisePropertyChanged("ProjectManagers");
            RaisePropertyChanged("ProjectTemplates");
            RaisePropertyChanged("Connections");
            SelectedConnection = newSelectedConnection;
            SelectedWorkflow = newSelectedWorkflow;
        }

        async System.Threading.Tasks.Task<List<ResourceInfo>> getProjectTemplates() {
            // Runs on a thread-pool task. It lists project-template resources at list-only access,
            // keeps the published ones and sorts them by name.
            List<ResourceInfo> result = await System.Threading.Tasks.Task.Factory.StartNew(() => {
                return resourceManager.ListResources("ProjectTemplate", new BasicResourceFilterInfo(), ListingAccessLevel.ListOnly)
                    .Where(r => r.IsPublished)
                    .OrderBy(r => r.Name)
                    .ToList();
            });

            return result;
        }

        async System.Threading.Tasks.Task<List<UserInfo>> getProjectManagers() {
            List<UserInfo> result = await System.Threading.Tasks.Task.Factory.StartNew(() => {
                // HashSet.Add returns false for a guid already seen, so a user in both the
                // project-manager and administrator groups appears once. The first occurrence is
                // kept before sorting by user name.
                HashSet<Guid> pmGuids = new HashSet<Guid>();
                return securityManager.ListUsersOfGroup(Sid.BuiltInSids.ProjectManagers, Sid.BuiltInSids.Administrators)
                    .Where(p => pmGuids.Add(p.Sid.Guid))
                    .OrderBy(p => p.UserName)
                    .ToList();
            }).ConfigureAwait(true);

            return result;
        }

        async System.Threading.Tasks.Task<List<CGConnectionWithAutoImportSettingsViewModel>> getConnections() {
            List<CGConnectionWithAutoImportSettingsViewModel> result = await System.Threading.Tasks.Task.Factory.StartNew(() => {
                // Each connection view model gets three lookups from guid to template name,
                // manager name and project name pattern. They read the fields when called, so the
                // lists loaded at that moment are used, and an unknown guid yields null.
                return serverConfigManager.ListCGConnectionsWithAutoImportSettings()
                    .Select(c => new CGConnectionWithAutoImportSettingsViewModel(c,
                        g => projectTemplates.SingleOrDefault(t => t.Guid == g)?.Name,
                        g => projectManagers.SingleOrDefault(p => p.Sid.Guid == g)?.UserName,
                        g => getTemplateData(g)?.ProjectNamePattern))
                    .ToList();
            }).ConfigureAwait(true);

            return result;
        }

        /// <summary>
        /// A server error is handled inside the task and not rethrown, so the reload below runs
        /// after both success and failure. The view then shows the server's current settings.
        /// </summary>
        async void saveAutoImportSettings(AutoImportSettings autoImportSettings) {
            try {
                IsBusy = true;
                await System.Threading.Tasks.Task.Factory.StartNew(() => {
                    try {
                        // This uses selectedConnection at the time the task runs, not at the time
                        // the settings were built.
                        serverConfigManager.SaveAutoImportSettings(selectedConnection.Model.Connection.Id, autoImportSettings);
                    } catch (Exception exc) {
                        ExceptionHandler.Instance.ProcessException(exc, true);
                    }
                }).ConfigureAwait(true);
            } finally {
                IsBusy = false;
            }
            // Initialize is async void and not awaited. IsBusy is cleared before it runs, and
            // Initialize sets it again while loading.
            Initialize(serverUrl, true);
        }

        /// <summary>
        /// Returns null when the guid is not among the loaded published templates. A cached entry,
        /// once created, is returned again until Initialize clears the cache.
        /// </summary>
        AutoImportWorkflowTemplateData getTemplateData(Guid templateGuid) {
            if (!templateDataCache.ContainsKey(templateGuid)) {
                ProjectTemplateResourceInfo templateInfo = (ProjectTemplateResourceInfo)projectTemplates.SingleOrDefault(t => t.Guid == templateGuid);
                if (templateInfo == null) {
                    return null;
                }
                // This is a synchronous remote call. Its caller may be a UI binding via the
                // callback, so a cache miss blocks that caller until the template arrives.
                ProjectTemplateData templateData = (ProjectTemplateData)resourceManager.GetLatestProjectTemplate(new GuidWithTimestamp(templateGuid, DateTime.MinValue), true, false);
                AutoImportWorkflowTemplateData data = new AutoImportWorkflowTemplateData(templateInfo, templateData);
                templateDataCache[data.Guid] = data;
            }

            return templateDataCache[templateGuid];
        }

        /// <summary>
        /// There are three cases. With no workflow but a connection, the source language is preset
        /// only when the connection has exactly one, for example [en] presets en while [en, de]
        /// leaves it empty. With no connection, everything is empty. With a workflow, its stored
        /// values are mapped back to template and manager objects, which are null if no longer
        /// listed.
        /// </summary>
        void setWorkflowDetails() {
            if (selectedWorkflow == null) {
                if (selectedConnection != null) {
                    workflowDetails = new CGAutoImportWorkflowDetailedViewModel(null,
                        selectedConnection.SourceLanguages,
                        selectedConnection.SourceLanguages.Count == 1 ? selectedConnection.SourceLanguages[0] : null,
                        new List<Languages.Language>(),
                        null, currentUser, getTemplateData);
                } else {
                    workflowDetails = new CGAutoImportWorkflowDetailedViewModel(null, new List<Languages.Language>(),
                        null, new List<Languages.Language>(), null, currentUser, getTemplateData);
                }
            } else {
                workflowDetails = new CGAutoImportWorkflowDetailedViewModel(selectedWorkflow.Model.Name,
                   selectedConnection.SourceLanguages,
                   new Languages.Language(selectedWorkflow.Model.SourceLanguage),
                   selectedWorkflow.Model.TargetLanguages.Select(l => new Languages.Language(l)).ToList(),
                   projectTemplates.SingleOrDefault(t => t.Guid == selectedWorkflow.Model.ProjectTemplateGuid),
                   projectManagers.SingleOrDefault(p => p.Sid.Guid == selectedWorkflow.Model.ProjectManagerGuid),
                   getTemplateData);
            }
            RaisePropertyChanged("WorkflowDetails");
        }
    }
}
