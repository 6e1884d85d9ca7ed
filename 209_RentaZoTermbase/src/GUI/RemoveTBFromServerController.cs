/*
 * Moves a termbase from a server to a new local termbase, run as a job. Cached server proxies,
 * `localInfo`, `remoteResourceInfo`, `keepRemoteCopy` and `importer` connect the steps.
 * `createLocalResource` clones the remote info into a fresh local identity, with the name and
 * folder picked in a dialog. `beginRemoveFromServer` starts a zip export on the server, and
 * `createImporter` fills the local termbase from `localFilePath`. `afterRemoveFinished` then
 * copies the permissions and deletes the server termbase, unless the user kept the remote copy.
 */
using System;
using System.IO;
using System.ServiceModel;
using Bridarix.Utils.Application;
using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.Common.Remoting;
using RentaZo.Common.ResFx;
using RentaZo.Controls;
using RentaZo.Controls.Application.GlobalSettings;
using RentaZo.Controls.ResFx;
using RentaZo.Networking.Common;
using RentaZo.Networking.Common.Security;
using RentaZo.Security;
using RentaZo.Termbase.Common;
using RentaZo.TranslationEnvironment;

namespace RentaZo.Termbase.GUI
{
    public class RemoveTBFromServerController : RemoveResourceFromServerControllerBase<TBGlobalInfo,IGuiContext>
    {
        /// <summary>
        /// Backing field for the lazily created termbase-manager proxy. It stays null until first
        /// use and is then reused for the life of this controller.
        /// </summary>
        IServerTermbaseManager __serverTBManager;
        private IServerTermbaseManager serverTBManager
        {
            get
            {
                if( __serverTBManager == null )
                {
                    // The proxy is bound to `serverUrl` and is asked to show message boxes on
                    // remoting errors.
                    __serverTBManager = RemotingObjectFactory.GetServerTermbaseManager( serverUrl, RemotingGuiBehavior.ShowMessageBoxes );
                }
                return __serverTBManager;
            }
        }

        /// <summary>
        /// Backing field for the security-manager proxy, created lazily in the same way. Only
        /// `afterRemoveFinished` uses it.
        /// </summary>
        ISecurityManager __serverSecurityManager;
        private ISecurityManager serverSecurityManager
        {
            get
            {
                if( __serverSecurityManager == null )
                {
                    __serverSecurityManager = RemotingObjectFactory.GetSecurityManager( serverUrl, RemotingGuiBehavior.ShowMessageBoxes );
                }
                return __serverSecurityManager;
            }
        }

        public RemoveTBFromServerController( TBGlobalInfo remoteTBGlobalInfo )
            : base( remoteTBGlobalInfo, remoteTBGlobalInfo.Url )
        {
            if( remoteTBGlobalInfo == null )
            {
                throw new ArgumentNullException();
            }

            // The description template receives the termbase name and its server URL, in that
            // order.
            JobInfo.Description = string.Format(
                 RentaZoResourceManager.Instance.GetString( "JobManagement.JobDescription.RemoveTBFromServerController" ),
                 remoteTBGlobalInfo.Name, remoteTBGlobalInfo.Url );
            JobInfo.JobTypeId = JobTypeIds.ImportTB;
        }

        protected override void beginRemoveFromServer()
        {
            // disable this export in remote repository
            ProjectTBManager.Instance.UpdateRemoteRegistrations( new Guid[] { remoteResourceInfo.Guid }, false, false );

            // The server returns a job id, which is stored so the export job on the server can be
            // tracked.
            jobIdOnServer = serverTBManager.BeginExportToZip( remoteResourceInfo.Guid );
        }

        protected override void createImporter()
        {
            // This needs `localInfo` to hold the termbase created by `createLocalResource`,
            // because `localInfo.Guid` is used to open it. The server version is passed along with
            // the local file path.
            importer = new TBImporterFromZip( TBFunctions.GetTB( localInfo.Guid ), localFilePath,
                 this, ClientSessionManager.Instance.GetServerVersion( serverUrl ) );
        }

        protected override void afterRemoveFinished( bool removeFinishedOk, bool keepRemoteCopy )
        {
            // The server copy is removed only when the transfer succeeded and the user did not ask
            // to keep it.
            if( removeFinishedOk && !keepRemoteCopy )
            {
                // Backup remote permissions to the local info
                PermissionsStore.Instance.Store( serverUrl, this.localInfo.Guid,
                    serverSecurityManager.ListObjectPermissionsDetails( this.remoteResourceInfo.Guid, PCREnum.Empty ) );

                // Delete TB from server
                using( RemotingInvocationContext context = new RemotingInvocationContext( RemotingInvocationContext.TimeOutEnum.VeryLong ) )
                {
                    serverTBManager.DeleteTB( remoteResourceInfo.Guid );
                }
            }
        }

        protected override Guid LocalResourceGuid
        {
            get
            {
                return localInfo.Guid;
            }
        }

        protected override Guid RemoteResourceGuid
        {
            get
            {
                return remoteResourceInfo.Guid;
            }
        }

        public override void UpdateResourceLastUsedTime()
        {
            // This expects `createImporter` to have run already; otherwise `importer` is null.
            importer.UpdateResourceLastUsedTime();
        }

        protected override bool createLocalResource()
        {
            // An existing `localInfo` counts as success, so no dialog is shown a second time.
            if( localInfo != null )
            {
                return true;
            }

            // The clone gets a new Guid and has its URL and directory cleared, so the local copy
            // does not share the remote identity.
            localInfo = remoteResourceInfo.Clone();
            localInfo.Directory = null;
            localInfo.Guid = Guid.NewGuid();
            localInfo.Type = ResourceType.TB;
            localInfo.Url = null;

            string newName, newDirectory;
            if( GetLocalTBNameAndDirectory( out newName, out newDirectory ) )
            {
                localInfo.Name = newName;
                localInfo.Directory = newDirectory;

                try
                {
                    localInfo = TBFunctions.CreateLocal( localInfo );
                    return true;
                }
                catch( Exception ex )
                {
                    // The error is reported and execution falls through to return false.
                    ExceptionHandler.Instance.ProcessExceptionWithResId( ex, "TranslationMemory.ErrorCreatingTM.Text", true );
                }
            }

            return false;
        }

        /// <summary>
        /// This method can be overridden. As a side effect it records the form's `KeepRemoteCopy`
        /// choice. If the dialog is cancelled, both outputs are null and it returns false.
        /// </summary>
        protected virtual bool GetLocalTBNameAndDirectory( out string name, out string directory )
        {
            using( RemoveFromServerForm form = new RemoveFromServerForm( localInfo.Name, AppPreferences.Instance.TBPath,
                new RemoveFromServerForm.VerifyCanCreateResourceDelegate( checkCanCreateTB ), true ) )
            {
                form.DirectoryOfResource = AppPreferences.Instance.TBPath;
                form.Text = ResourceUI.GetUIString( "RemoveFromServerForm", "DialogTitle", "TB" );

                if( form.ShowDialog() == System.Windows.Forms.DialogResult.OK )
                {
                    this.keepRemoteCopy = form.KeepRemoteCopy;
                    name = form.NameOfResource;
                    directory = form.DirectoryOfResource;
                    return true;
                }
                else
                {
                    name = directory = null;
                    return false;
                }
            }
        }

        /// <summary>
        /// The form uses this as its validation callback. It rejects any directory that already
        /// exists, and uses the name only in the warning text.
        /// </summary>
        private bool checkCanCreateTB( string name, string directory )
        {
            if( Directory.Exists( directory ) )
            {
                string message = RentaZoResourceManager.Instance.GetString( "Termbase.TBAlreadyExists.Text" );
                string messageCaptien = RentaZoResourceManager.Instance.GetString( "Termbase.TBAlreadyExists.Caption" );

                MessageBoxEx.ShowFromUIThread(
                    string.Format( message, name ), messageCaptien, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning );
                return false;
            }

            return true;
        }
    }
}
