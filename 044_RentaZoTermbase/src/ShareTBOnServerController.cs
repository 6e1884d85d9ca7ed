/*
 * Shares a local termbase to a server as a resumable job, filling in the termbase-specific steps
 * of ShareResourceOnServerControllerBase. createRemoteResource shows a dialog whose OK handler
 * publishes a copy of the termbase info on the server under a new GUID. createExporter zips the
 * local termbase to localFilePath, and beginShareOnServer asks the server to import the uploaded
 * file into that resource. A successful share can unregister and delete the local copy.
 * createJobState and the nested state class save and rebuild the job's progress.
 */
namespace RentaZo.Termbase
{
    using RentaZo.Common;
    using RentaZo.Common.Job;
    using RentaZo.Common.ResFx;
    using RentaZo.Common.Remoting;
    using RentaZo.Common.Security;
    using RentaZo.Controls.ResFx;
    using RentaZo.Networking.Common;
    using RentaZo.Security;
    using RentaZo.Termbase.Common;
    using RentaZo.Termbase.Common.Server;
    using MessageBoxEx = RentaZo.Security.Client.MessageBoxExForClientSessionManager;
    using System;
    using System.IO;
    using System.Windows.Forms;

    public class ShareTBOnServerController : ShareResourceOnServerControllerBase<TBGlobalInfo>
    {
        /// <summary>
        /// Lazily created remoting proxy; read it through the serverTBManager property so it is
        /// resolved first.
        /// </summary>
        private IServerTermbaseManager __serverTBManager;

        /// <summary>
        /// A null info or an empty URL throws ArgumentNullException, but only after the base
        /// constructor has already run with them.
        /// </summary>
        public ShareTBOnServerController(TBGlobalInfo tbGlobalInfo, string serverUrl)
            : base(tbGlobalInfo, serverUrl)
        {
            if ((tbGlobalInfo == null) || string.IsNullOrEmpty(serverUrl))
            {
                throw new ArgumentNullException();
            }
            // The termbase name and server URL are the first and second format arguments of the
            // resource string.
            base.JobInfo.Description = string.Format(RentaZoResourceManager.Instance.GetString("JobManagement.JobDescription.ShareTBOnServerController"), tbGlobalInfo.Name, serverUrl);
        }

        /// <summary>
        /// Deletes only when the share succeeded and the user did not choose to keep the local
        /// copy.
        /// </summary>
        protected override void afterShareFinished(bool shareOK)
        {
            if (shareOK && this.deleteAfterSuccessfullShare)
            {
                TBFunctions.UnregisterAndDeleteLocal(base.localResourceInfo.Guid, true);
            }
        }

        /// <summary>
        /// Throws before contacting the import service when the server is below the supported
        /// version. The server job ID is kept in jobIdOnServer, which createJobState saves.
        /// </summary>
        protected override void beginShareOnServer()
        {
            if (!ClientSessionManager.Instance.IsServerVersionMinimum(ResourceManager.ResFXServerSupportedVersion, base.serverUrl))
            {
                throw new ApplicationException("Server does not support this operation.");
            }
            base.jobIdOnServer = this.serverTBManager.BeginImportFromZip(base.remoteResourceGuid, base.uploadedFileGuid);
        }

        /// <summary>
        /// Returns true only when the dialog ends with OK, and deleteAfterSuccessfullShare is set
        /// only then. formOKHandler is given to the form and sets ce.Cancel when publishing fails.
        /// </summary>
        protected override bool createRemoteResource()
        {
            using (ShareOnServerForm form = new ShareOnServerForm(base.localResourceInfo.Name, PermissionsStore.Instance.HasStoredPermissionsForObject(base.serverUrl, base.localResourceInfo.Guid), new ShareOnServerForm.OperationHandlerDelegate(this.formOKHandler)))
            {
                if (form.ShowDialog() == DialogResult.OK)
                {
                    this.deleteAfterSuccessfullShare = !form.KeepTheLocalCopyAfterShare;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Registers the local termbase as a non-project termbase before fetching it;
        /// releaseLocalResource undoes that registration.
        /// </summary>
        protected override void createExporter()
        {
            TermbaseManager.Instance.AddAsNotProject(base.localResourceInfo);
            ITermBase projectInfo = TBFunctions.GetTB(base.localResourceInfo.Guid);
            base.exporter = new TBExporterToZip(projectInfo, Path.GetDirectoryName(base.localFilePath), Path.GetFileName(base.localFilePath), this, ClientSessionManager.Instance.GetServerVersion(base.serverUrl));
        }

        protected override void releaseLocalResource()
        {
            TermbaseManager.Instance.RemoveAsNotProject(base.localResourceInfo);
        }

        /// <summary>
        /// Has no effect for this controller.
        /// </summary>
        public override void UpdateResourceLastUsedTime()
        {
        }

        /// <summary>
        /// Publishes a clone of the local info with the dialog's name, no directory, a new GUID and
        /// ReadOnly off, under a long remoting timeout. With reapplyPermissions, the stored
        /// permissions for the local GUID are sent along and removed from the store once publishing
        /// succeeds. A ResouceAlreadyExistsException shows its message and cancels without
        /// rethrowing, and any other exception cancels and is rethrown. remoteResourceGuid is reset
        /// first, so a failure leaves it empty.
        /// </summary>
        private void formOKHandler(System.ComponentModel.CancelEventArgs ce, string tmName, bool reapplyPermissions)
        {
            try
            {
                base.remoteResourceGuid = Guid.Empty;
                TBGlobalInfo info = base.localResourceInfo.Clone() as TBGlobalInfo;
                info.Name = tmName;
                info.Directory = null;
                info.Guid = Guid.NewGuid();
                info.ReadOnly = false;
                using (RemotingInvocationContext context = new RemotingInvocationContext(RemotingInvocationContext.TimeOutEnum.Long))
                {
                    IObjectPermissionDetailsCollection perms = null;
                    if (reapplyPermissions)
                    {
                        perms = PermissionsStore.Instance.Get(base.serverUrl, base.localResourceInfo.Guid);
                    }
                    base.remoteResourceGuid = this.serverTBManager.CreateAndPublish(info, new CreateAndPublishParams(perms));
                }
                if (reapplyPermissions)
                {
                    PermissionsStore.Instance.Remove(base.serverUrl, base.localResourceInfo.Guid);
                }
            }
            catch (ResouceAlreadyExistsException exception)
            {
                string clientSideMessage = exception.Message;
                MessageBoxEx.ShowInvokeMainForm(clientSideMessage, AppDefines.AppName, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                ce.Cancel = true;
            }
            catch
            {
                ce.Cancel = true;
                throw;
            }
        }

        /// <summary>
        /// Saves the same eight values that createJobPrototypeWithThisState restores, so both lists
        /// must change together when a field is added.
        /// </summary>
        protected override ResumableJobStateBase createJobState()
        {
            return new ShareTBOnServerJobStateBase { 
                DeleteAfterSuccessfullShare = this.deleteAfterSuccessfullShare, 
                JobIdOnServer = base.jobIdOnServer, 
                LocalFilePath = base.localFilePath, 
                LocalResourceInfo = base.localResourceInfo, 
                RemoteResourceGuid = base.remoteResourceGuid, 
                UploadOffset = base.uploadOffset, 
                ServerURL = base.serverUrl, 
                UploadedFileGuid = base.uploadedFileGuid 
            };
        }

        protected override Guid LocalResourceGuid
        {
            get
            {
                return base.localResourceInfo.Guid;
            }
        }

        /// <summary>
        /// Resolves the remote ServerTermbaseManager object at serverUrl on first use and reuses it
        /// afterwards.
        /// </summary>
        private IServerTermbaseManager serverTBManager
        {
            get
            {
                if (this.__serverTBManager == null)
                {
                    this.__serverTBManager = (IServerTermbaseManager) RemotingClientHelper.Instance.GetObject(typeof(IServerTermbaseManager), base.serverUrl, "ServerTermbaseManager");
                }
                return this.__serverTBManager;
            }
        }

        /// <summary>
        /// Serializable state for resuming the job. The controller is rebuilt through the public
        /// constructor, so its argument checks and job description run again before the saved
        /// fields are restored.
        /// </summary>
        [Serializable]
        public class ShareTBOnServerJobStateBase : ShareResourceOnServerControllerBase<TBGlobalInfo>.RemoveResourceFromServerJobStateBase
        {
            protected override IResumableJob createJobPrototypeWithThisState()
            {
                return new ShareTBOnServerController(base.LocalResourceInfo, base.ServerURL) { deleteAfterSuccessfullShare = base.DeleteAfterSuccessfullShare, jobIdOnServer = base.JobIdOnServer, localFilePath = base.LocalFilePath, remoteResourceGuid = base.RemoteResourceGuid, uploadOffset = base.UploadOffset, uploadedFileGuid = base.UploadedFileGuid };
            }
        }
    }
}
