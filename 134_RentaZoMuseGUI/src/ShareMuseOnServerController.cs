/*
 * Shares a local muse on a server. createRemoteResource shows a dialog whose OK handler,
 * formOKHandler, creates the server muse from the local muse's metadata and can apply permissions
 * that were stored earlier. createExporter writes the local muse to a zip, and beginShareOnServer
 * imports the uploaded file into the new server muse. remoteResourceGuid is therefore set before
 * the import starts. afterShareFinished deletes the local muse when the user chose not to keep it.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.Common.ResFx;
using RentaZo.Common.ResFx.Heavy;

using RentaZo.Controls;
using RentaZo.Controls.ResFx;

using RentaZo.Muse.Common;
using RentaZo.Muse.Common.Server;
using RentaZo.Muse.Lifecycle;

using RentaZo.Networking.Common;


namespace RentaZo.Muse.GUI
{
    public class ShareMuseOnServerController : ShareResourceOnServerControllerBase<MuseInfo>
    {
        /// <summary>
        /// Created on first use by beginShareOnServer.
        /// </summary>
        private IServerMuseManager _serverMuseManager = null;


        private IServerMuseManager serverMuseManager
        {
            get
            {
                if (this._serverMuseManager == null)
                {
                    this._serverMuseManager = RemotingObjectFactory.GetServerMuseManager(this.serverUrl, RentaZo.Common.Remoting.RemotingGuiBehavior.Standard);
                }

                return _serverMuseManager;
            }
        }


        public ShareMuseOnServerController(MuseInfo museInfo, string serverUrl)
            : base(museInfo, serverUrl)
        {
            if (museInfo == null || String.IsNullOrEmpty(serverUrl))
            {
                throw new ArgumentNullException();
            }

            this.JobInfo.Description = String.Format(RentaZoResourceManager.Instance.GetString("JobManagement.JobDescription.ShareMuseOnServerController"), museInfo.Name, serverUrl);
            this.JobInfo.JobTypeId = JobTypeIds.ExportMuse;
        }


        protected override void createExporter(string exportFilePath)
        {
            // The exporter runs without a GUI context and writes to the path it is given.
            this.exporter = new MuseBinaryExporterToZip<INoGuiContext>(this.localResourceInfo.Guid, exportFilePath);
        }


        protected override void releaseLocalResource()
        {
        }


        protected override void beginShareOnServer(Guid uploadedFileId)
        {
            // Imports into the server muse created by formOKHandler, so remoteResourceGuid must
            // already be set.
            this.jobIdOnServer = this.serverMuseManager.BeginDataBaseImportFromZip(this.remoteResourceGuid, uploadedFileId);
        }


        protected override void afterShareFinished(bool shareOK)
        {
            // The local muse is deleted only after a successful share and when the user did not
            // keep the local copy.
            if (shareOK && this.deleteAfterSuccessfullShare)
            {
                MuseManager.Instance.Delete(this.localResourceInfo.Guid);
            }
        }


        protected override bool createRemoteResource()
        {
            // The form is told whether permissions are stored for this muse on this server, for
            // example ones saved by RemoveMuseFromServerController.
            using (ShareOnServerForm form = new ShareOnServerForm(this.localResourceInfo.Name, PermissionsStore.Instance.HasStoredPermissionsForObject(this.serverUrl, this.localResourceInfo.Guid), formOKHandler))
            {
                if (form.ShowDialog() == DialogResult.OK)
                {
                    this.deleteAfterSuccessfullShare = !form.KeepTheLocalCopyAfterShare;
                    return true;
                }
            }

            // A closed or cancelled dialog returns false.
            return false;
        }

        private void formOKHandler(CancelEventArgs ce, string museName, bool reapplyPermissions)
        {
            try
            {
                // The server muse copies the description, author, IDs, defaults and language pair
                // from the local muse; only the name comes from the dialog.
                MuseCreateInfo info = new MuseCreateInfo(museName
                    , this.localResourceInfo.Description
                    , this.localResourceInfo.AuthorInfo
                    , this.localResourceInfo.ClientID
                    , this.localResourceInfo.ProjectID
                    , this.localResourceInfo.DefaultDomain
                    , this.localResourceInfo.DefaultSubject
                    , this.localResourceInfo.LangCodePair)
                ;


                // Stored permissions are passed only when the user chose to reapply them;
                // otherwise null is passed.
                this.remoteResourceGuid = MuseFunctions.CreateAndRegisterMuse(this.serverUrl, info, reapplyPermissions ? PermissionsStore.Instance.Get(this.serverUrl, this.localResourceInfo.Guid) : null).Guid;

                if (reapplyPermissions)
                {
                    // Once used, the stored permissions are removed so they are not applied again
                    // on a later share.
                    PermissionsStore.Instance.Remove(this.serverUrl, this.localResourceInfo.Guid);
                }
            }
            catch
            {
                // Setting Cancel signals the form that OK failed, and the rethrow passes the error
                // on to the caller.
                ce.Cancel = true;
                throw;
            }
        }


        protected override Guid LocalResourceGuid => this.localResourceInfo.Guid;
    }
}
