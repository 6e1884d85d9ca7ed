using System;
using System.Text;
using System.Windows.Forms;
using RentaZo.ReferenceDocuments.Common;
using RentaZo.ReferenceDocuments.CorpusManager;
using RentaZo.Common.Remoting;
using RentaZo.Networking.Common.Security;
using RentaZo.Common.ResFx;
using RentaZo.Controls.ResFx;
using RentaZo.Common.Job;
using RentaZo.Controls;
using RentaZo.Networking.Common;
using RentaZo.Common;
using RentaZo.Common.Application;
using RentaZo.Security;

namespace RentaZo.ReferenceDocuments.Transport
{
    /// <summary>
    /// Moves a collection off a server: the server exports it to a zip, and a new local copy is
    /// created and filled from that zip. Unless the remote copy is kept, the server collection is
    /// deleted and its permissions are stored locally.
    /// </summary>
    // On the current (not resumable) remove base, as 136's RemoveTMFromServerController: the zip importer it runs,
    // CorpusBinaryImporterFromZip, is a plain job with no resumable state, so the older job state is kept out (#if below).
    public class RemoveCorpusFromServerController : RemoveResourceFromServerControllerBase<CorpusInfo, IGuiContext>
    {
#if OLDER_RESUMABLE_REMOVE // the older resumable job state (147's RemoveResourceFromServerControllerBase<T>), kept out
        #region inner class
        
        [Serializable]
        public class RemoveCorpusFromServerJobStateBase : RemoveResourceFromServerControllerBase<CorpusInfo>.RemoveResourceFromServerJobStateBase
        {
            protected override IResumableJob createJobPrototypeWithThisState()
            {
                // Rebuilds a controller from the saved state so that an interrupted job can resume
                // at the same download offset and importer state.
                return new RemoveCorpusFromServerController(this.RemoteResourceInfo)
                {
                    downloadOffset = this.DownloadOffset,
                    jobIdOnServer = this.JobIdOnServer,
                    localFilePath = this.LocalFilePath,
                    localInfo = this.LocalResourceInfo,
                    importerState = this.ImporterState,
                    keepRemoteCopy = this.KeepRemoteCopy
                };
            }
        }
        #endregion
#endif

        public RemoveCorpusFromServerController(CorpusInfo remoteInfo)
            : base(remoteInfo, remoteInfo.ServerURL)
        {
            // Fails early on a null info, before base properties are read for the job description.
            if (remoteInfo == null) throw new ArgumentNullException();

            base.JobInfo.Description = string.Format(
                RentaZoResourceManager.Instance.GetString("JobManagement.JobDescription.RemoveCorpusFromServerController"),
                remoteInfo.Name, remoteInfo.ServerURL);
        }

        #region private members

        private IServerCorpusManager __serverCorpusManager;
        private IServerCorpusManager serverCorpusManager
        {
            get
            {
                if (__serverCorpusManager == null)
                {
					__serverCorpusManager = (IServerCorpusManager)RemotingClientHelper.Instance.GetObject(
						typeof(IServerCorpusManager),
						serverUrl,
						"ServerCorpusManager");
                }
                return __serverCorpusManager;
            }
        }
        private ISecurityManager __serverSecurityManager;
        private ISecurityManager serverSecurityManager
        {
            get
            {
                if (__serverSecurityManager == null)
                {
					ISecurityManager remoteSecManager = (ISecurityManager)RemotingClientHelper.Instance.GetObject(
						typeof(ISecurityManager),
						serverUrl,
						"SecurityManager");
                    __serverSecurityManager =
                        new LocalizedSecurityManagerWrapper(remoteSecManager);
                }
                return __serverSecurityManager;
            }
        }
        
        #endregion
        #region static functions

        public static void AssertCallerHasPermission(string urlOfServer, Guid resourceGuid)
        {
            SecurityHelper.AssertGlobalRightOrAdminRole(urlOfServer, resourceGuid, ResourcePCR.Permissions.Admin);
        }

        #endregion
        #region implementation of abstract methods of RemoveResourceFromServerControllerBase

        protected override void  beginRemoveFromServer()
        {
            // The returned server job id is saved in the job state, so a resumed download refers
            // to the same export.
            jobIdOnServer = this.serverCorpusManager.BeginExportToZip(remoteResourceInfo.Guid);
        }

        protected override void createImporter()
        {
            // The local collection is locked exclusively while importing. afterRemoveFinished
            // releases the lock whatever the outcome.
            CorpusFunctions.GetCorpusExclusive(this.localInfo);
            importer = new CorpusBinaryImporterFromZip(localInfo.Guid, localInfo.FullPath, localFilePath, this);
        }

        protected override void afterRemoveFinished(bool removeFinishedOk, bool keepRemoteCopy)
        {
            CorpusFunctions.ReleaseCorpusExclusive(localInfo);
            if (removeFinishedOk && !keepRemoteCopy)
            {
                // Permissions are read from the server before the remote collection is deleted,
                // because they cannot be fetched afterwards.
                PermissionsStore.Instance.Store(
                    serverUrl, 
                    localInfo.Guid,
                    serverSecurityManager.ListObjectPermissionsDetails(
                        remoteResourceInfo.Guid, PCREnum.Corpus));
                CorpusFunctions.DeleteCorpus(remoteResourceInfo);
            }
        }
 
        #endregion

        #region RemoteResourceOperationsControllerBase implementation

        protected override Guid LocalResourceGuid
        {
            get { return localInfo.Guid; }
        }

        protected override Guid RemoteResourceGuid
        {
            get { return remoteResourceInfo.Guid; }
        }

        public override void UpdateResourceLastUsedTime()
        {
            //do nothing
        }

           

        #endregion

        #region remove from server support

        /// <summary>
        /// creates a local resource to be imported with UpdateResource if localInfo is null.
        /// Customizable in derived classes. If this returns false, operation is canceled.
        /// </summary>
        protected override bool createLocalResource()
        {
            // A resumed job already carries localInfo, so no dialog is shown and no new collection
            // is created.
            if (localInfo != null)
            {
                // resource is already known for the downloader
                return true;
            }

            //clone remote info
            localInfo = remoteResourceInfo.Clone();
            //but modify some most important info
            localInfo.Guid = Guid.NewGuid();
            localInfo.ServerURL = null;
            localInfo.IsPublished = false;

            RemoveFromServerForm newCorpusForm = new RemoveFromServerForm(
                localInfo.Name,
                AppPreferences.Instance.CorpusPath,
                checkCanCreate);

            newCorpusForm.Text = ResourceUI.GetUIString("RemoveFromServerForm", "DialogTitle", "RD");

            if (newCorpusForm.ShowDialog() == DialogResult.OK)
            {
                keepRemoteCopy = newCorpusForm.KeepRemoteCopy;
                localInfo.Name = newCorpusForm.NameOfResource;
                localInfo.FullPath = newCorpusForm.DirectoryOfResource;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Called by the dialog to validate the chosen name and folder. It creates the collection
        /// at once, so on OK the collection already exists on disk.
        /// </summary>
        private bool checkCanCreate(string name, string directory)
		{
            try
            {
                localInfo.Name = name;
                localInfo.FullPath = directory;
                CorpusFunctions.CreateAndRegisterCorpus("local client", localInfo);
                return true;
            }
            catch (ResouceAlreadyExistsException e)
            {
                string str = e.Message;
                MessageBoxEx.ShowFromUIThread(str, AppDefines.AppName, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return false;
            }
        }

        public override bool ExecuteRemoveResourceFromServer()
        {
            return base.ExecuteRemoveResourceFromServer();
        }

        #endregion

#if OLDER_RESUMABLE_REMOVE
        /// <summary>
        /// Every field that createJobPrototypeWithThisState restores must be saved here, or a
        /// resumed job loses that part of its state.
        /// </summary>
        protected override ResumableJobStateBase createJobState()
		{
			RemoveCorpusFromServerJobStateBase ret = new RemoveCorpusFromServerJobStateBase();
			ret.DownloadOffset = downloadOffset;
			ret.ImporterState = importerState;
			ret.JobIdOnServer = jobIdOnServer;
			ret.LocalFilePath = localFilePath;
			ret.LocalResourceInfo = localInfo;
			ret.RemoteResourceInfo = remoteResourceInfo;
			ret.KeepRemoteCopy = keepRemoteCopy;
			return ret;
		}
#endif
	}
}