/*
 * Shows the Muse resources of the local computer or a connected server in the heavy-resource grid
 * and runs the resource commands on them. InitCommandTable binds each command to a handler. Each
 * handler opens a dialog or starts a MuseFunctions call or a client job, then reloads the list
 * with InitList and broadcasts a MUSES change through GUIChangeTracker so other views refresh too.
 * Sharing and removing run as background jobs: the record's info is stored under the job id in
 * globalInfosInJobs, and the finished callback reads it back. The overrides plug Muse records,
 * language filters and server-version checks into the base control.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.Common.ResFx;
using RentaZo.Common.ResFx.Heavy;
using RentaZo.Common.Telemetry.AppInsights;
using RentaZo.Controls;
using RentaZo.Controls.Telemetry;
using RentaZo.Controls.Application;
using RentaZo.Controls.Job;
using RentaZo.Controls.ResFx;
using RentaZo.Controls.Security;
using RentaZo.Muse.Common;
using RentaZo.Muse.Common.ResourceConsole;
using RentaZo.Muse.GUI.Retrain;
using RentaZo.Muse.Lifecycle;
using RentaZo.Security;
using Bridarix.Utils;
using Bridarix.Utils.Threading;
using RentaZo.ApplicationFramework;
using RentaZo.Languages;
using RentaZo.Utils.Gui;
using RentaZo.Utils.Zip;
using Microsoft.Extensions.DependencyInjection;
using ExceptionHandler = RentaZo.Controls.Application.ExceptionHandler;
using MSDependencyContainer = RentaZo.Common.MSDependencyContainer;
using Language = RentaZo.Languages.Language;
using GlobalSettings = RentaZo.Controls.Application.GlobalSettings;

namespace RentaZo.Muse.GUI
{
    /// <summary>
    /// GUI for the Muse heavy resource type.
    /// </summary>
    [DesignerCategory("UserControl")]
    public class MuseResourceControl : HeavyResourceControl, ISelectableCategoryTabPage
    {
	    /// <summary>
	    /// Resolved once per instance from the global dependency container. GetService returns null
	    /// when no logger is registered, which is why the telemetry call uses the null-conditional
	    /// operator.
	    /// </summary>
	    private readonly IRentazoTelemetryLogger telemetryLogger =
		    MSDependencyContainer.Instance.ServiceProvider.GetService<IRentazoTelemetryLogger>();
        #region Private fields

        private IContainer components;

        /// <summary>
        /// Maps a running share or remove job's id to the global info of the record it acts on. The
        /// job-finished callbacks receive only a JobInfo, so this is how they find the resource URL
        /// and info again. Entries are added before the job starts, and Dictionary.Add throws if
        /// the same job id is added twice.
        /// </summary>
        private Dictionary<Guid, MuseGlobalInfo> globalInfosInJobs = new Dictionary<Guid, MuseGlobalInfo>();

        #endregion

        #region Command handlers

        /// <summary>
        /// Opens the retrain dialog for the current record. After OK it reloads the list and
        /// broadcasts the change, passing the resource URL so listeners for that location can
        /// refresh.
        /// </summary>
        private void handleReTrainMuse()
        {
            var globalInfo = (MuseGlobalInfo)CurrentRecord.GetInfo();
            // Only local Muses are checked for a missing directory; a remote one has no local
            // folder to test. When the folder is gone, the user gets a warning and no dialog
            // opens.
            if (globalInfo.IsLocal() && !System.IO.Directory.Exists(globalInfo.Directory))
            {
                string caption = RentaZoResourceManager.Instance.GetString("HeavyResource.Muse.UnableToRetrain.Caption");
                string message = RentaZoResourceManager.Instance.GetString("HeavyResource.Muse.UnableToRetrain.Removed.Text");
                MessageBox.Show(ParentForm, message, caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            // The dialog receives a MuseInfo converted from the global info, plus Language objects
            // built from the stored source and target language codes.
            var dlg = new ReTrainMuseForm(globalInfo.ConvertToMuseInfo(),
                                          new Language(globalInfo.LangCodePair.SourceLangCode),
                                          new Language(globalInfo.LangCodePair.TargetLangCode));
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                InitList();
                GUIChangeTracker.Instance.FireGUIChangedEvent(GUIRefreshCategories.MUSES,
                                                              myPreferredGuid,
                                                              globalInfo.Url);
            }
        }

        /// <summary>
        /// Starts the creation of a standalone Muse on the selected server or local computer, in
        /// the folder set in the application preferences. The name comes from getDefaultMuseName,
        /// so it does not clash with a Muse already listed at the same location.
        /// </summary>
        private void handleNew()
        {
            ServerInfo serverInfo = ClientSessionManager.Instance.GetServerInfo(ServerURL);
            string serverUrl = ServerURL;
            string path = GlobalSettings.AppPreferences.Instance.MusePath;
            string museName = getDefaultMuseName(serverUrl);
            // When there is no server info for ServerURL (null), the Windows logon name is used as
            // the owner.
            string userName = serverInfo?.Username ?? SystemInformation.UserName;
            var museInfo = MuseInfo.CreateForNew(serverUrl,
                                                 path,
                                                 museName,
                                                 userName);

            newMuse(museInfo);
        }

        /// <summary>
        /// Same as handleNew, except that client, project, domain, subject and the language pair
        /// are copied from the active project, and the new Muse is added to that project
        /// afterwards. activeProjectInfos is dereferenced without a check, so this command needs an
        /// active project. setCommandVisibility shows it only when New is hidden.
        /// </summary>
        private void handleUseNew()
        {
            ServerInfo serverInfo = ClientSessionManager.Instance.GetServerInfo(ServerURL);
            string serverUrl = ServerURL;
            string path = GlobalSettings.AppPreferences.Instance.MusePath;
            string museName = getDefaultMuseName(serverUrl);
            string userName = serverInfo?.Username ?? SystemInformation.UserName;
            var museInfo = MuseInfo.CreateForNew(serverUrl,
                                                 path,
                                                 museName,
                                                 userName,
                                                 activeProjectInfos.DefClientID,
                                                 activeProjectInfos.DefProjectID,
                                                 activeProjectInfos.DefDomain,
                                                 activeProjectInfos.DefSubject,
                                                 new LangCodePair(activeProjectInfos.SourceLangCode, activeProjectInfos.CurrentTargetLangCode));

            newMuse(museInfo, true);
        }

        /// <summary>
        /// Shared creation flow. The dialog is given handleNewOrUpdatePropsCommit as its commit
        /// callback, and in New mode that callback creates the Muse and stores the new record in
        /// forceLastselection. Once the dialog closes, this method reads the created info back from
        /// there, optionally adds the Muse to the project, refreshes and broadcasts, and finally
        /// offers the retrain dialog.
        /// </summary>
        private void newMuse(MuseInfo museInfo, bool addToProject = false)
        {
            // False when there is no active project, so the create dialog is told the project is
            // not remote.
            bool projectIsRemote = activeProjectInfos != null && !activeProjectInfos.IsLocal;

            using (var museCreateDlg = new MuseCreateOrPropertiesForm(museInfo, handleNewOrUpdatePropsCommit, ShowModeEnum.New, ServerURL, projectIsRemote))
            {
                // This form's ShowDialog returns a bool; false means the user cancelled, and
                // nothing is created or refreshed.
                if (!museCreateDlg.ShowDialog())
                    return;
            }
            
            // forceLastselection is the only link between the commit callback and this method; it
            // holds the record that handleNewOrUpdatePropsCommit built from the freshly created
            // Muse.
            var createdInfo = (forceLastselection as MuseDisplayedRecord).GetInfo();
            if (addToProject)
            {
                // AddToProjectCore runs before InitList, so the reloaded list already reflects the
                // project membership.
                AddToProjectCore((RentaZo.Common.ResFx.GlobalInfo)createdInfo);
            }

            InitList();
            GUIChangeTracker.Instance.FireGUIChangedEvent(GUIRefreshCategories.MUSES,
                                                          myPreferredGuid,
                                                          createdInfo.Url);

            // The new Muse is offered for training straight away. The list is reloaded a second
            // time only if the retrain dialog returns OK.
            var dlg = new ReTrainMuseForm(createdInfo.ConvertToMuseInfo(),
                                          new Language(createdInfo.LangCodePair.SourceLangCode),
                                          new Language(createdInfo.LangCodePair.TargetLangCode));

            if (dlg.ShowDialog() == DialogResult.OK)
            {
                InitList();
            }
        }

        /// <summary>
        /// Finds a default name not already used by a record at the same location. Each pass over
        /// dataList replaces the candidate with the base name plus a counter when it collides, and
        /// the loop repeats until a whole pass finds no clash. Example with base name N and records
        /// N and N1 on the same server: the first pass turns N into N1 (i becomes 2). Depending on
        /// list order, N1 either collides in the same pass or in the next one, becoming N2. The
        /// following pass finds nothing, so N2 is returned. Names compare case-sensitively.
        /// </summary>
        private string getDefaultMuseName(string serverUrl = null)
        {
            bool success = false;
            int i = 1;
            string museName =
                RentaZoResourceManager.Instance.GetString("Muse.MuseCreateOrPropertiesForm.DefaultName");
            do
            {
                success = false;
                foreach (DisplayedRecordBase record in dataList)
                {
                    // Both the record URL and the target URL are mapped to one placeholder when
                    // they denote the local computer. Different spellings of the local URL
                    // therefore compare equal, while server URLs compare case-insensitively.
                    string recordUrl = record.PathURL.IsMyComputerUrl() ? "local client" : record.PathURL;
                    string serverServer = serverUrl.IsMyComputerUrl() ? "local client" : serverUrl;
                    if (recordUrl.Equals(serverServer, System.StringComparison.InvariantCultureIgnoreCase)
                        && record.Name == museName)
                    {
                        museName = string.Format(
                            RentaZoResourceManager.Instance.GetString("Muse.MuseCreateOrPropertiesForm.DefaultName") + "{0}",
                            i);
                        success = true;
                        i++;
                    }
                }
            } while (success);

            return museName;
        }

        /// <summary>
        /// Edits the properties of the current Muse record; any other record type, or no selection,
        /// does nothing. The form commits through handleNewOrUpdatePropsCommit in Properties mode,
        /// which sends the update to the server.
        /// </summary>
        private void handleProperties()
        {
            var museRecord = CurrentRecord as MuseDisplayedRecord;
            if (museRecord == null)
                return;

            var museInfo = ((MuseGlobalInfo)museRecord.GetInfo()).ConvertToMuseInfo();
            // A local Muse whose folder was deleted cannot be read, so the user is warned and the
            // form does not open.
            if (museInfo.IsLocal && !System.IO.Directory.Exists(museInfo.Directory))
            {
                string caption = RentaZoResourceManager.Instance.GetString("HeavyResource.Muse.UnableToGetProperties.Caption");
                string message = RentaZoResourceManager.Instance.GetString("HeavyResource.Muse.UnableToGetProperties.Removed.Text");
                MessageBox.Show(ParentForm, message, caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            // The server URL comes from the resource itself rather than from the selected server,
            // and the location cannot be changed in this mode.
            using (var resourcePropertyForm = new MuseCreateOrPropertiesForm(museInfo,
                                                                             handleNewOrUpdatePropsCommit,
                                                                             ShowModeEnum.Properties,
                                                                             museInfo.ServerUrl,
                                                                             disableResourceLocationChange: true))
            {
                if (resourcePropertyForm.ShowDialog())
                {
                    InitList();
                    GUIChangeTracker.Instance.FireGUIChangedEvent(GUIRefreshCategories.MUSES,
                                                                  myPreferredGuid,
                                                                  museInfo.ServerUrl);
                }
            }
        }

        /// <summary>
        /// Commit callback used by MuseCreateOrPropertiesForm for both modes. Properties mode sends
        /// the editable fields to MuseFunctions.UpdateProperties. New mode creates and registers
        /// the Muse and builds the display record that newMuse picks up. Any other mode throws
        /// NotSupportedException. It returns true after either call completes, and exceptions from
        /// those calls propagate to the form.
        /// </summary>
        private bool handleNewOrUpdatePropsCommit(IResourcePropertyForm<MuseInfo> dlg)
        {
            MuseInfo museInfo = dlg.ResourceInfo;
            if (dlg.ShowMode == ShowModeEnum.Properties)
            {
                var updateInfo = new MuseUpdateInfo(museInfo.Name,
                                                    museInfo.Description,
                                                    museInfo.ClientID,
                                                    museInfo.ProjectID,
                                                    museInfo.DefaultDomain,
                                                    museInfo.DefaultSubject,
                                                    0,
                                                    0,
                                                    null);
                MuseFunctions.UpdateProperties(museInfo.Guid, dlg.ServerUrl, updateInfo);
            }
            else if (dlg.ShowMode == ShowModeEnum.New)
            {
                var createdInfo = MuseFunctions.CreateAndRegisterMuse(dlg.ServerUrl, new MuseCreateInfo(museInfo), null);
                // A Muse created on the local computer is marked Unpublished and one created on a
                // server is marked Published. The record is stored for newMuse to read after the
                // dialog closes.
                forceLastselection = new MuseDisplayedRecord(createdInfo.ConvertToGlobalInfo(),
                                                             dlg.ServerUrl.IsMyComputerUrl() ? PublishState.Unpublished : PublishState.Published,
                                                             PinState.Unpinned,
                                                             true,
                                                             displayMode,
                                                             false);
            }
            else
                throw new System.NotSupportedException();

            return true;
        }

        /// <summary>
        /// Deletes the current record after a Yes/No confirmation. A local Muse is described by
        /// name and location, and a server Muse by name and URL. After deletion the list reloads
        /// and the change is broadcast with the deleted resource's URL.
        /// </summary>
        private void handleDelete()
        {
            DisplayedRecordBaseTMTB displayedResource = CurrentRecord;
            if (displayedResource == null)
                return;

            string caption = ResourceUI.GetMessageRT(ResourceUI.Msgs.DeleteButton, "AllResources");
            string message = "";
            if (displayedResource.PathURL.IsMyComputerUrl())
            {
                message = ResourceUI.GetMessageRT(ResourceUI.Msgs.DeleteConfirmationBinary, "Muse");
                message = string.Format(message, displayedResource.Name, displayedResource.Location);
            }
            else
            {
                message = ResourceUI.GetMessageRT(ResourceUI.Msgs.DeleteConfirmationServer, "Muse");
                message = string.Format(message, displayedResource.Name, displayedResource.PathURL);
            }
            // No is the default button, so pressing Enter on the question does not delete.
            if (DialogResult.Yes == MessageBox.Show(ParentForm, message, caption,
                                                    MessageBoxButtons.YesNo, MessageBoxIcon.Question,
                                                    MessageBoxDefaultButton.Button2))
            {
                MuseFunctions.DeleteMuse(displayedResource.GetInfo().Guid, displayedResource.PathURL);

                InitList();
                GUIChangeTracker.Instance.FireGUIChangedEvent(GUIRefreshCategories.MUSES,
                                                              myPreferredGuid,
                                                              displayedResource.GetInfo().Url);
            }
        }

        /// <summary>
        /// Exports the current record to a .mqm file chosen by the user; cancelling the save dialog
        /// does nothing. The exporter is picked by the record's own location, not by the selected
        /// server.
        /// </summary>
        private void handleExport()
        {
            var heavyResourceRecord = CurrentRecord;
            if (heavyResourceRecord == null)
                return;

            var saveFileDialog = new SaveFileDialog
                                 {
                                     AddExtension = true,
                                     DefaultExt = ".mqm",
                                     OverwritePrompt = true,
                                     Filter = "rentaZo Muse (*.mqm)|*.mqm",
                                     FileName = heavyResourceRecord.Name
                                 };
            if (saveFileDialog.ShowDialog() == DialogResult.OK)
            {
                if (heavyResourceRecord.Location == LocationState.LocalComputer)
                {
                    // Local export runs as a job whose progress form appears only after a delay.
                    MuseBinaryExporterToZip<IGuiContextProgressForm> asynJob
                        = new MuseBinaryExporterToZip<IGuiContextProgressForm>(heavyResourceRecord.GetInfo().Guid, saveFileDialog.FileName);

                    ClientJobExecuter.ExecuteWithDelayedProgressForm(asynJob, this.ParentForm);
                }
                else
                {
                    // Remote export waits until the progress form closes, so the call returns
                    // after the job is done.
                    var asynJob = new RemoteMuseBinaryExporterToZip(heavyResourceRecord.GetInfo().Guid,
                                                                    heavyResourceRecord.PathURL,
                                                                    saveFileDialog.FileName);

                    ClientJobExecuter.ExecuteWithProgressForm_WaitForProgressFormClose(asynJob, this.ParentForm);
                }
            }
        }

        /// <summary>
        /// Imports a .mqm file as a new Muse into the selected location. The current ServerURL, not
        /// a record, decides between the local importer and the remote one. The list is reloaded
        /// and the change broadcast once the executor call returns.
        /// </summary>
        private void handleImport()
        {
            var dlg = new OpenFileDialog
					  {
						  CheckFileExists = true,
						  Multiselect = false,
						  Filter = "rentaZo Muse (*.mqm)|*.mqm"
					  };
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                if (Defines.IsMyComputerUrl(ServerURL))
                {
                    // The second argument is passed as false to the import-as-new factory.
                    var importJob = MuseBinaryImporterFromZip<IGuiContextProgressForm>.CreateForImportAsNew(dlg.FileName, false);
                    ClientJobExecuter.ExecuteWithDelayedProgressForm(importJob, ParentForm);
                }
                else
                {
                    var importJob = new RemoteMuseBinaryImporterFromZip(dlg.FileName, ServerURL);
                    ClientJobExecuter.ExecuteWithProgressForm_WaitForProgressFormClose(importJob, ParentForm);
                }
                InitList();
                GUIChangeTracker.Instance.FireGUIChangedEvent(GUIRefreshCategories.MUSES,
                                                              myPreferredGuid,
                                                              ServerURL);
            }
        }

        /// <summary>
        /// Starts sharing the current Muse on ServerURL as a job. The info is stored under the job
        /// id before the job runs, so the finished callback can find it. The callback is subscribed
        /// only when ExecuteShareOnServer returns true.
        /// </summary>
        private void handleShareOnServer()
        {
            DisplayedRecordBaseTMTB displayedRecord = CurrentRecord;
            var gInfo = displayedRecord.GetInfo() as MuseGlobalInfo;
            var controller = new ShareMuseOnServerController(gInfo.ConvertToMuseInfo(), ServerURL);
            globalInfosInJobs.Add(controller.JobInfo.JobId, gInfo);

            if (controller.ExecuteShareOnServer())
            {
	            ClientJobManager.Instance.SubsribeToJobFinished(controller.JobInfo.JobId, handlerForShareFinished);
			}
        }

        /// <summary>
        /// Runs when the share job finishes. It unsubscribes first so it handles the job only once,
        /// and it stops if the control was disposed meanwhile. When execution finished, a copy of
        /// the stored info becomes the forced selection as a Published record, and the list
        /// reloads. Project infos are then re-read from serverManager and the job's entry is
        /// removed.
        /// </summary>
        private void handlerForShareFinished(JobInfo jobInfo)
        {
            ClientJobManager.Instance.UnsubscribeFromFinished(jobInfo.JobId, handlerForShareFinished);

            if (IsDisposed)
                return;

            if (jobInfo.IsExecutionFinished)
            {
                // Clone gives the new display record its own copy of the info captured when
                // sharing started.
                MuseGlobalInfo gInfo = globalInfosInJobs[jobInfo.JobId].Clone();
                forceLastselection = new MuseDisplayedRecord(gInfo, PublishState.Published, PinState.Unpinned, true, displayMode, false);

                InitList();
                GUIChangeTracker.Instance.FireGUIChangedEvent(GUIRefreshCategories.MUSES, myPreferredGuid, gInfo.Url);
            }
            projectInfos = serverManager.GetProjectInfos();
            globalInfosInJobs.Remove(jobInfo.JobId);
        }

        /// <summary>
        /// Removes the current Muse from its server as a job and marks the row Processing while it
        /// runs. When the job cannot be started, a MUSES change is fired at once with the stored
        /// URL so listeners refresh. Otherwise handlerForRemoveFinished is subscribed.
        /// </summary>
        private void handleRemoveFromServer()
        {
            DisplayedRecordBaseTMTB displayedRecord = CurrentRecord;
            var gInfo = displayedRecord.GetInfo() as MuseGlobalInfo;
            MuseInfo info = gInfo.ConvertToMuseInfo();

            displayedRecord.OpState = OperationState.Processing;
            var controller = new RemoveMuseFromServerController(info);
            globalInfosInJobs.Add(controller.JobInfo.JobId, gInfo);

            if (controller.ExecuteRemoveResourceFromServer())
            {
                ClientJobManager.Instance.SubsribeToJobFinished(controller.JobInfo.JobId, handlerForRemoveFinished);
            }
            else
            {
                GUIChangeTracker.Instance.FireGUIChangedEvent(GUIRefreshCategories.MUSES, 
                                                              myPreferredGuid, 
                                                              globalInfosInJobs[controller.JobInfo.JobId].Url);
            }
        }

        /// <summary>
        /// Finished callback for the remove job: it unsubscribes, ignores a disposed control,
        /// reloads and broadcasts using the URL stored for the job id, then re-reads project infos.
        /// </summary>
        private void handlerForRemoveFinished(JobInfo jobInfo)
        {
            ClientJobManager.Instance.UnsubscribeFromFinished(jobInfo.JobId, handlerForRemoveFinished);

            if (IsDisposed)
                return;

            if (jobInfo.IsExecutionFinished)
            {
                InitList();
                GUIChangeTracker.Instance.FireGUIChangedEvent(GUIRefreshCategories.MUSES, 
                                                              myPreferredGuid, 
                                                              globalInfosInJobs[jobInfo.JobId].Url);
            }
            projectInfos = serverManager.GetProjectInfos();
        }

        /// <summary>
        /// Opens the permission form for every selected record. All of them must be remote: a local
        /// one throws InvalidOperationException before any form opens. The form gets the URL of the
        /// first selected record and a guid-to-name map; with no selection nothing opens.
        /// </summary>
        private void handlePermissions()
        {
            var dict = new Dictionary<Guid, string>(SelectedRecords.Count);
            string srcUrl = null;
            foreach (DisplayedRecordBaseTMTB rec in SelectedRecords)
            {
                GlobalInfo ginfo = rec.GetInfo();
                if (ginfo.IsLocal())
                    throw new InvalidOperationException("Permissions can only be set on remote muse.");
                // Dictionary.Add throws ArgumentException if the same guid is selected twice.
                dict.Add(ginfo.Guid, ginfo.Name);

                if (srcUrl == null)
                    srcUrl = ginfo.Url;
            }
            if (dict.Count > 0)
            {
                using (PermissionForm permForm = new PermissionForm(srcUrl, dict, PCREnum.Muse, false))
                {
                    if (permForm.ShowDialog() == DialogResult.OK)
                    {
	                    // Telemetry is sent only when the permission form closes with OK.
	                    CollectSetPermissionTelemetryData();
                    }
                }
            }
        }

        /// <summary>
        /// Sends a set-permission event tagged with the resource type name; when no logger was
        /// resolved, nothing is sent.
        /// </summary>
        private void CollectSetPermissionTelemetryData()
        {
	        telemetryLogger?.TrackEvent(new SetPermissionOnResourceEvent()
	                                     {
		                                     ResourceTypeName = "Muse"
	                                     });
        }

        #endregion

        /// <summary>
        /// Passes the client Muse manager singleton and the optional project manager to the base
        /// control. The last-modified, last-used, used-in-project and size filters are hidden. The
        /// filter panel loses one column and the name/description box spans three columns to fill
        /// the space. Texts are then localized, grid columns adapted for Muse, and MUSES refresh
        /// notifications listened for.
        /// </summary>
        public MuseResourceControl(bool showLinks = true, ProjectMuseManager projectMuseManager = null)
            : base(ClientMuseManager.Instance, projectMuseManager, showLinks)
        {
            cbFilterLastModified.Visible = false;
            lblFilterLastModified.Visible = false;
            cbFilterLastUsed.Visible = false;
            lblFilterLastUsed.Visible = false;
            cbFilterUsedInProject.Visible = false;
            lblFilterUsedInProject.Visible = false;
            pnlFilterSize.Visible = false;
            lblFilterSize.Visible = false;
            pnlFilter.ColumnCount = pnlFilter.ColumnCount - 1;
            pnlFilter.SetColumnSpan(txtNameDescFilter, 3);

            ControlLocalizer.Instance.SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);
            DisplayedRecordBase.AdaptGridViewColumns(dataGridView1, false, false, "Muse", false, false);

            // This is the same category the command handlers broadcast on, so their changes also
            // reach this control.
            base.StartListening(GUIRefreshCategories.MUSES, Guid.Empty);
        }

        #region HeavyResourceControl overrides

        /// <summary>
        /// Looks the info up by guid in the Muse collection; the resource type argument is not
        /// used. A collection of another type makes the cast throw InvalidCastException.
        /// </summary>
        protected override GlobalInfo getInfo(GlobalInfoCollection globalinfos, Guid guid, ResourceType type)
        {
            return ((MuseGlobalInfoCollection)globalinfos)[guid];
        }

        /// <summary>
        /// Wraps the info in a MuseDisplayedRecord and appends it to dataList, which
        /// getDefaultMuseName later scans. Only ProjectState.LocalInProject counts as in-project.
        /// primaryGuids, rank and masterGuids are not used.
        /// </summary>
        protected override DisplayedRecordBaseTMTB AddNewRecord(GlobalInfo myinfo,
                                                                PublishState st,
                                                                PinState pin,
                                                                ProjectState projectState,
                                                                List<Guid> primaryGuids,
                                                                int rank = 0,
                                                                List<Guid> masterGuids = null,
                                                                bool? usedInAnyProject = null)
        {
            var rec = new MuseDisplayedRecord((MuseGlobalInfo)myinfo, st, pin, projectState == ProjectState.LocalInProject, displayMode, usedInAnyProject);
            dataList.Add(rec);
            return rec;
        }

        protected override bool PublishResource(GlobalInfo gInfo)
        {
            // The project info is added to projectInfos before publishing is attempted.
            var newProjInfo = new MuseProjectInfo((MuseGlobalInfo)gInfo);
            projectInfos.Add(newProjInfo);

            bool success = false;
            try
            {
                // The using block restores the cursor even when Publish throws.
                using (new CursorChanger(Cursors.WaitCursor))
                {
                    serverManager.Publish(gInfo.Guid);
                }
                success = true;
            }
            catch (ExclusionException ex)
            {
                MessageBox.Show(this.ParentForm, RentaZoResourceManager.Instance.GetString("HeavyResourceManager.Publish.AlreadyOpen"), AppDefines.AppName);
            }
            return success;
        }

        /// <summary>
        /// Registers a remote Muse locally only if the user has global Edit permission on it at the
        /// info's URL. Missing permission shows a message and returns false. Any exception is
        /// reported through ExceptionHandler with a resource id, and the method also returns false.
        /// </summary>
        protected override bool RegisterRemote(GlobalInfo info)
        {
            try
            {
                var museGInfo = info as MuseGlobalInfo;

                // global permission
                if (!getSecurityManager(info.Url).HasGlobalPermission(info.Guid, MusePCR.Permissions.Edit))
                {
                    string message = String.Format(RentaZoResourceManager.Instance.GetString("Muse.NoGlobalPermission"), info.Name);
                    MessageBox.Show(ParentForm, message, AppDefines.AppName);
                    return false; // no permission;
                }

                MuseManager.Instance.Register(museGInfo.ConvertToMuseInfo());
                return true;
            }
            catch (Exception ex)
            {
                ExceptionHandler.Instance.ProcessExceptionWithResId(ex, "Muse.ErrorRegisterRemote.Text");
            }
            return false;
        }

        /// <summary>
        /// Returns a new empty list on every call.
        /// </summary>
        protected override List<Guid> GetPrimaryResourceGuids()
        {
            List<Guid> guids = new List<Guid>();
            return guids;
        }

        /// <summary>
        /// Adds the Muse's source and target languages to the language filter combo boxes unless an
        /// equal code is already listed. Empty codes, a missing language pair or an active project
        /// add nothing. Example: Muses en→de and en→fr give one source entry en and target entries
        /// de and fr.
        /// </summary>
        protected override void InitSpecificFilters(GlobalInfo ginfo)
        {
            var minfo = ginfo as MuseGlobalInfo;
            if (minfo.LangCodePair == null)
                return;

            if (activeProjectInfos != null)
                return;

            if (minfo.LangCodePair.SourceLangCode != "")
            {
                bool found = false;
                foreach (object o in cbFilterSource.Items)
                {
                    // The show-all entry is not a Language, so it must be skipped before the cast.
                    if (o.ToString() == ShowAll)
                        continue;
                    if (((Language)o).LangCode == minfo.LangCodePair.SourceLangCode)
                    {;
                        found = true;
                        break;
                    }
                }
                if (!found)
                    cbFilterSource.Items.Add(new Language(minfo.LangCodePair.SourceLangCode));
            }
            if (minfo.LangCodePair.TargetLangCode != "")
            {
                bool found = false;
                foreach (object o in cbFilterTarget.Items)
                {
                    if (o.ToString() == ShowAll)
                        continue;
                    if (((Language)o).LangCode == minfo.LangCodePair.TargetLangCode)
                    {
                        found = true;
                        break;
                    }
                }
                if (!found)
                    cbFilterTarget.Items.Add(new Language(minfo.LangCodePair.TargetLangCode));
            }
        }

        /// <summary>
        /// A Muse matches when each language filter is either unset (show all, kept as null) or
        /// equal to the Muse's code after both are normalized by
        /// GetMainLangCodeOrFullCodeForChinese. Example: source filter show all and target filter
        /// de; only the target side is compared, so en→de matches and en→fr does not.
        /// </summary>
        protected override bool MatchesSpecificFilters(GlobalInfo gInfo, HeavyResourceGUIFilter guiFilter)
        {
            MuseGlobalInfo dInfo = (MuseGlobalInfo)gInfo;
            string srcLang = null;
            string trgLang = null;

            if (guiFilter.SourceLanguage != ShowAll)
                srcLang = LangCodeHelper.GetMainLangCodeOrFullCodeForChinese(guiFilter.SourceLanguage);

            if (cbFilterTarget.Text != ShowAll)
                trgLang = LangCodeHelper.GetMainLangCodeOrFullCodeForChinese(guiFilter.TargetLanguage);

            string dirSrcLang = LangCodeHelper.GetMainLangCodeOrFullCodeForChinese(dInfo.LangCodePair.SourceLangCode);
            string dirTrgLang = LangCodeHelper.GetMainLangCodeOrFullCodeForChinese(dInfo.LangCodePair.TargetLangCode);

            bool match = (srcLang == null || (dirSrcLang == srcLang)) && (trgLang == null || (dirTrgLang == trgLang));

            if (match)
                return true;

            return match;
        }

        #endregion

        #region Dispose, designer code

        /// <summary>
        /// Disposes designer components only when disposing explicitly; the base Dispose is always
        /// called.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: the link command control sits at the bottom with zero height inside a
        /// 783×489 control that grows and shrinks with its content.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // linkCommandControl1
            // 
            this.linkCommandControl1.Location = new System.Drawing.Point(0, 489);
            this.linkCommandControl1.Size = new System.Drawing.Size(783, 0);
            // 
            // MuseResourceControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Name = "MuseResourceControl";
            this.Size = new System.Drawing.Size(783, 489);
            this.ResumeLayout(false);
        }

        #endregion


        #region CommandHandlers


        /// <summary>
        /// With links shown, commands bind to the link control; otherwise they bind to a command
        /// binding table. Commands are then added in three columns, with context-menu separators
        /// after the first and third groups. Every handler runs through executeCommand.
        /// </summary>
        protected override void InitCommandTable()
        {
            if (base.showLinks)
            {
                commandBindingHelper = new CommandBindingHelper(linkCommandControl1, HeavyResourceTypes.Muse);
            }
            else
            {
                // The table is created only once and reused if this runs again.
                if (commandBindingTable == null)
                    commandBindingTable = new CommandBindingTable();
                commandBindingHelper = new CommandBindingHelper(commandBindingTable, HeavyResourceTypes.Muse);
            }

            addCommand(ResourceCommands.New, LinkCommandControl.CommandColumn.First, () => executeCommand(handleNew));
            addCommand(HeavyResourceCommands.UseNew, LinkCommandControl.CommandColumn.First, () => executeCommand(handleUseNew));
            addCommand(ResourceCommands.Delete, LinkCommandControl.CommandColumn.First, () => executeCommand(handleDelete));
            addCommand(ResourceCommands.Properties, LinkCommandControl.CommandColumn.First, () => executeCommand(handleProperties));
            commandBindingHelper.AddContextMenuSeparator();
            addCommand(ResourceCommands.Import, LinkCommandControl.CommandColumn.Second, () => executeCommand(handleImport));
            addCommand(ResourceCommands.Export, LinkCommandControl.CommandColumn.Second, () => executeCommand(handleExport));
            addCommand(ResourceCommands.Permissions, LinkCommandControl.CommandColumn.Second, () => executeCommand(handlePermissions));
            addCommand(HeavyResourceCommands.ReTrainMuse, LinkCommandControl.CommandColumn.Third, () => executeCommand(handleReTrainMuse));
            addCommand(ResourceCommands.ShareOnServer, LinkCommandControl.CommandColumn.Third, () => executeCommand(handleShareOnServer));
            addCommand(ResourceCommands.RemoveFromServer, LinkCommandControl.CommandColumn.Third, () => executeCommand(handleRemoveFromServer));
            commandBindingHelper.AddContextMenuSeparator();
        }

        /// <summary>
        /// New and UseNew are mutually exclusive: New is visible only when visibility is Enabled,
        /// UseNew in every other case. The link control stays visible unless commands are Disabled
        /// and links are not shown. Delete starts out disabled.
        /// </summary>
        protected override void setCommandVisibility(CommandVisibility viz)
        {
            base.setCommandVisibility(viz);

            this.linkCommandControl1.Visible = viz != CommandVisibility.Disabled || showLinks;
            commandBindingHelper.SetVisible(ResourceCommands.New, viz == CommandVisibility.Enabled);
            commandBindingHelper.SetVisible(HeavyResourceCommands.UseNew, viz != CommandVisibility.Enabled);
            commandBindingHelper.SetVisible(ResourceCommands.Properties, true);
            commandBindingHelper.SetVisible(ResourceCommands.Delete, true); 
            commandBindingHelper.SetVisible(ResourceCommands.Import, true);
            commandBindingHelper.SetVisible(ResourceCommands.Export, true);
            commandBindingHelper.SetVisible(HeavyResourceCommands.ReTrainMuse, true);
            commandBindingHelper.SetEnabled(ResourceCommands.Delete, false);

            linkCommandControl1.UpdateLayout();
            // The link control then routes its clicks to this control.
            linkCommandControl1.CommandHandler = this;

        }

        /// <summary>
        /// Refreshes captions and tooltips for the common resource commands from keys of the form
        /// Commands.X.Muse and Commands.X.Muse.Tooltip, where X is the command name. When the
        /// control is disabled or the selected server does not support Muses, every command is
        /// disabled. Otherwise Properties and ReTrainMuse follow the selection, and Import, New and
        /// UseNew are enabled. Export, Delete, Permissions, ShareOnServer and RemoveFromServer keep
        /// the state the base set.
        /// </summary>
        protected override void handleUpdateCommandUI()
        {
            base.handleUpdateCommandUI();

            // possible caption/tooltip change
            foreach (string command in HeavyResourceCommands.CommonResourceCommands)
            {
                commandBindingHelper.SetCaption(command, RentaZo.Common.RentaZoResourceManager.Instance.GetTrickyString("Commands." + command + ".Muse"));
                commandBindingHelper.SetRibbonTooltip(command, RentaZo.Common.RentaZoResourceManager.Instance.GetTrickyString("Commands." + command + ".Muse.Tooltip"));
            }

            if (!Enabled || !isMuseSupportedOnSelectedServer())
            {
                commandBindingHelper.SetEnabled(ResourceCommands.Properties, false);
                commandBindingHelper.SetEnabled(ResourceCommands.Export, false);
                commandBindingHelper.SetEnabled(HeavyResourceCommands.ReTrainMuse, false);
                commandBindingHelper.SetEnabled(ResourceCommands.Delete, false);
                commandBindingHelper.SetEnabled(ResourceCommands.Import, false);
                commandBindingHelper.SetEnabled(ResourceCommands.New, false);
                commandBindingHelper.SetEnabled(HeavyResourceCommands.UseNew, false);
                commandBindingHelper.SetEnabled(ResourceCommands.Permissions, false);
                commandBindingHelper.SetEnabled(ResourceCommands.ShareOnServer, false);
                commandBindingHelper.SetEnabled(ResourceCommands.RemoveFromServer, false);
            }
            else
            {
                var displayedResource = CurrentRecord;
                if (displayedResource != null)
                {
                    commandBindingHelper.SetEnabled(ResourceCommands.Properties, true);
                    commandBindingHelper.SetEnabled(HeavyResourceCommands.ReTrainMuse, true);
                }
                else
                {
                    commandBindingHelper.SetEnabled(ResourceCommands.Properties, false);
                    commandBindingHelper.SetEnabled(HeavyResourceCommands.ReTrainMuse, false);
                }
                commandBindingHelper.SetEnabled(ResourceCommands.Import, true);
                commandBindingHelper.SetEnabled(ResourceCommands.New, true);
                commandBindingHelper.SetEnabled(HeavyResourceCommands.UseNew, true);
            }
        }
        #endregion

        #region isSupported on selected server/client?

        /// <summary>
        /// The local computer is always supported. A server needs a valid active session and a
        /// server version of at least 8.3.0; for example, a 8.2 server returns false, which
        /// disables all commands.
        /// </summary>
        private bool isMuseSupportedOnSelectedServer()
        {
            if (Defines.IsMyComputerUrl(ServerURL))
                return true;

            return ClientSessionManager.Instance.HasValidActiveSession(ServerURL)
                   && ClientSessionManager.Instance.IsServerVersionMinimum(8, 3, 0, ServerURL);
        }

        #endregion

        #region CategoryTabControl

        /// <summary>
        /// BeforeSelected and AfterSelected are a pair: list refreshes and layout are suspended
        /// here, then resumed and committed in AfterSelected. Calling them in this order keeps the
        /// suspend and resume calls balanced.
        /// </summary>
        public void BeforeSelected()
        {
            SuspendListRefresh();
            SuspendLayout();
            Dock = DockStyle.Fill;
        }
        public void AfterSelected()
        {
            ResumeLayout();
            CommitListRefresh();
        }
        /// <summary>
        /// Deselecting the tab is handled as a deactivation of the control.
        /// </summary>
        public void OnUnselected()
        {
            OnDeactivated();
        }

        #endregion
    }
}
