/*
 * Moves a muse from a server to the local client. createLocalResource either reuses localInfo or
 * shows a dialog whose callback, checkCanCreate, creates and registers an empty local muse.
 * beginRemoveFromServer starts a zip export on the server, and createImporter imports a zip from
 * localFilePath into the local muse. localInfo must therefore be set before createImporter runs.
 * afterRemoveFinished stores the server muse's permissions under the local guid and deletes the
 * server muse, unless the user kept the remote copy.
 */
using System;
using System.Windows.Forms;

using Bridarix.Utils.Application;

using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.Common.ResFx;
using RentaZo.Common.ResFx.Heavy;

using RentaZo.Controls;
using RentaZo.Controls.Application;
using RentaZo.Controls.Job;
using GlobalSettings = RentaZo.Controls.Application.GlobalSettings;
using RentaZo.Controls.ResFx;

using RentaZo.Muse.Common;
using RentaZo.Muse.Lifecycle;

using RentaZo.Networking.Common;
using RentaZo.Networking.Common.Security;

using RentaZo.Security;


namespace RentaZo.Muse.GUI
{
    public class RemoveMuseFromServerController : RemoveResourceFromServerControllerBase<MuseInfo, IGuiContext>
    {
        /// <summary>
        /// Stays null until afterRemoveFinished first needs the server's permissions.
        /// </summary>
        private ISecurityManager _serverSecurityManager = null;


        private ISecurityManager serverSecurityManager
        {
            get
            {
                if (this._serverSecurityManager == null)
                {
                    this._serverSecurityManager = RemotingObjectFactory.GetSecurityManager(this.serverUrl, RentaZo.Common.Remoting.RemotingGuiBehavior.Standard);
                }

                return this._serverSecurityManager;
            }
        }


        public RemoveMuseFromServerController(MuseInfo remoteMuseInfo)
            : base(remoteMuseInfo, remoteMuseInfo.ServerUrl)
        {
            if (remoteMuseInfo == null)
            {
                throw new ArgumentNullException();
            }


            this.JobInfo.Description = String.Format(RentaZoResourceManager.Instance.GetString("JobManagement.JobDescription.RemoveMuseFromServerController"), remoteMuseInfo.Name, remoteMuseInfo.ServerUrl);
            this.JobInfo.JobTypeId = JobTypeIds.ImportMuse;
        }



        protected override void beginRemoveFromServer()
        {
            // The removal starts as an export to zip on the server; the job id is kept in
            // jobIdOnServer.
            this.jobIdOnServer = MuseFunctions.GetServerManager(this.remoteResourceInfo.ServerUrl).BeginExportToZip(this.remoteResourceInfo.Guid);
        }


        protected override void createImporter()
        {
            // Imports into the already created local muse, so this fails if localInfo has not been
            // set.
            this.importer = MuseBinaryImporterFromZip<IGuiContextProgressForm>.CreateForDataBaseImport(this.localInfo.Guid, this.localFilePath, false);
        }


        protected override void afterRemoveFinished(bool removeFinishedOk, bool keepRemoteCopy)
        {
            if (removeFinishedOk && !keepRemoteCopy)
            {
                // Permissions are read before the server muse is deleted and stored under the
                // local guid; ShareMuseOnServerController can later read them with that local guid
                // and apply them again.
                PermissionsStore.Instance.Store(this.serverUrl, this.localInfo.Guid, this.serverSecurityManager.ListObjectPermissionsDetails(this.remoteResourceInfo.Guid, PCREnum.Muse));

                MuseFunctions.DeleteMuse(this.remoteResourceInfo.Guid, this.remoteResourceInfo.ServerUrl);
            }
        }


        protected override Guid LocalResourceGuid => this.localInfo.Guid;
        protected override Guid RemoteResourceGuid => this.remoteResourceInfo.Guid;



        public override void UpdateResourceLastUsedTime()
        {
            ((MuseBinaryImporterFromZip<IGuiContextProgressForm>)this.importer).UpdateResourceLastUsedTime();
        }


        protected override bool createLocalResource()
        {
            if (this.localInfo != null)
            {
                // A local muse already exists, so no dialog is shown and keepRemoteCopy is left
                // unchanged.
                return true;
            }
            else
            {
                // The dialog suggests the default muse folder and calls checkCanCreate with the
                // chosen name and directory.
                using (RemoveFromServerForm form = new RemoveFromServerForm(this.remoteResourceInfo.Name, GlobalSettings.AppPreferences.Instance.MusePath, checkCanCreate, false))
                {
                    form.Text = ResourceUI.GetUIString("RemoveFromServerForm", "DialogTitle", "Muse");

                    if (form.ShowDialog() == DialogResult.OK)
                    {
                        this.keepRemoteCopy = form.KeepRemoteCopy;
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
            }
        }


        private bool checkCanCreate(string name, string directory)
        {
            try
            {
                // The local muse copies its settings from the remote muse, with only the name and
                // directory taken from the dialog.
                MuseCreateInfo info = new MuseCreateInfo(this.remoteResourceInfo) { Name = name, Directory = directory };
                this.localInfo = MuseFunctions.CreateAndRegisterMuse("local client", info, null);
                return true;
            }
            catch (Exception e)
            {
                // A creation error is reported and false is returned, so localInfo stays unset.
                RentaZo.Controls.Application.ExceptionHandler.Instance.ProcessException(e, true);

                return false;
            }
        }
    }
}
