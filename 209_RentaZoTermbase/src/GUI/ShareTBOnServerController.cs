using System;
using System.ComponentModel;
using System.Windows.Forms;

using RentaZo.Controls;
using RentaZo.Controls.ResFx;
using RentaZo.Common;
using RentaZo.Common.Remoting;
using RentaZo.Common.ResFx;
using RentaZo.Common.Resources;
using RentaZo.Common.Security;
using RentaZo.Common.Job;
using RentaZo.Networking.Common;
using RentaZo.Termbase.Common;
using RentaZo.Termbase.Common.Server;
using RentaZo.Security;
using Bridarix.Utils.Threading;

namespace RentaZo.Termbase.GUI {
	/// <summary>
	/// Basic logic to share/unshare TBs on RentaZoServerLib.
	/// </summary>
	public class ShareTBOnServerController : ShareResourceOnServerControllerBase<TBGlobalInfo> {
		private IServerTermbaseManager __serverTBManager;

		/// <summary>
		/// Created on first use and then reused for every later call on this controller.
		/// </summary>
		private IServerTermbaseManager serverTBManager {
			get {
				if (__serverTBManager == null) {
					__serverTBManager = RemotingObjectFactory.GetServerTermbaseManager( serverUrl, RemotingGuiBehavior.NoFormWhatsoever );
				}
				return __serverTBManager;
			}
		}

		public ShareTBOnServerController( TBGlobalInfo tbGlobalInfo, string serverUrl ) : base(tbGlobalInfo, serverUrl) {
			// Null info or a null or empty URL is rejected before the job description is built
			// from them.
			if( tbGlobalInfo == null || String.IsNullOrEmpty( serverUrl ) ) {
				throw new ArgumentNullException();
			}
			JobInfo.Description = String.Format( RentaZoResourceManager.Instance.GetString( "JobManagement.JobDescription.ShareTBOnServerController" ),
				tbGlobalInfo.Name, serverUrl );
			JobInfo.JobTypeId = JobTypeIds.ExportTB;
		}

		protected override void createExporter(string exportFilePath) {
			// The server version is passed along with the export location.
			exporter = new TBExporterToZip( TBFunctions.GetTB( localResourceInfo.Guid ), System.IO.Path.GetDirectoryName( exportFilePath ), System.IO.Path.GetFileName( exportFilePath ), this, ClientSessionManager.Instance.GetServerVersion( serverUrl ) );
		}

		protected override void releaseLocalResource() {
		}

		protected override void beginShareOnServer( Guid uploadedFileId ) {
			jobIdOnServer = serverTBManager.BeginImportFromZip( remoteResourceGuid, uploadedFileId );
		}

		protected override void afterShareFinished( Boolean shareOK ) {
			// Local deletion happens only when the share succeeded and the user chose not to keep
			// the local copy.
			if( shareOK && deleteAfterSuccessfullShare ) {
				try {
					TBFunctions.UnregisterAndDeleteLocal( localResourceInfo.Guid, true );
				} catch( ExclusionException ) {
					JobInfo.LogWarning( RentaZoResourceManager.Instance.GetString( "ShareTBOnServerController.Exclusion.Message" ) );
				}
			}
		}

		protected override Guid LocalResourceGuid {
			get {
				return this.localResourceInfo.Guid;
			}
		}

		/// <summary>
		/// Acquire all necessary data so that the current TB will appear on the server if it gets a chance to run.
		/// </summary>
		/// <returns>False if the operation's cancelled.</returns>
		protected override Boolean createRemoteResource() {
			using( ShareOnServerForm shareOnServerForm = new ShareOnServerForm( this.localResourceInfo.Name,
					PermissionsStore.Instance.HasStoredPermissionsForObject( serverUrl, this.localResourceInfo.Guid ),
					new ShareOnServerForm.OperationHandlerDelegate( formOKHandler ) ) ) {
				if( shareOnServerForm.ShowDialog() == DialogResult.OK ) {
					// The form asks whether to keep the copy, so the flag stores the inverse.
					deleteAfterSuccessfullShare = !shareOnServerForm.KeepTheLocalCopyAfterShare;
					return true;
				}
			}
			// Any result other than OK, including closing the dialog, counts as cancelled.
			return false;
		}

		/// <summary>
		/// The OK event handler for the ShareOnServerForm.
		/// </summary>
		/// <param name="ce">A flag to indicate whether ShareOnServerForm should stay open - this
		/// method can decide to set it to true.</param>
		/// <param name="tmName">The name of the TB on the server - might differ from the local TB.</param>
		/// <param name="reapplyPermissions">Pass true to reapply permissions from cache.</param>
		private void formOKHandler( CancelEventArgs ce, String tmName, Boolean reapplyPermissions ) {
			// If anything here throws, the form is told to stay open and the exception is still
			// propagated to the caller.
			try {
				// Cleared first so that a failed CreateAndPublish leaves no Guid from an earlier
				// attempt.
				remoteResourceGuid = Guid.Empty;
				TBGlobalInfo newResInfo = localResourceInfo.Clone();
				newResInfo.Name = tmName;
				newResInfo.Directory = null;
				// The server copy gets a fresh Guid; the local TB's Guid is still used as the key
				// into PermissionsStore.
				newResInfo.Guid = Guid.NewGuid();
				newResInfo.ReadOnly = false;
				using( RemotingInvocationContext ctx = new RemotingInvocationContext( RemotingInvocationContext.TimeOutEnum.Long ) ) {
					remoteResourceGuid = serverTBManager.CreateAndPublish( newResInfo, new CreateAndPublishParams(
						reapplyPermissions ? (IObjectPermissionDetailsCollection) PermissionsStore.Instance.Get( serverUrl, this.localResourceInfo.Guid ) : null ) );
				}
				// Stored permissions are removed only after CreateAndPublish returned, so a failed
				// call leaves them available for another try.
				if( reapplyPermissions )
					PermissionsStore.Instance.Remove( serverUrl, this.localResourceInfo.Guid );
			}
			catch {
				ce.Cancel = true;
				throw; // re-throwing in order to get into Crash Report.
			}
		}
	}
}
