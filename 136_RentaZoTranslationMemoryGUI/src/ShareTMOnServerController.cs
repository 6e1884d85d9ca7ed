using System;
using System.Collections.Generic;
using System.Text;

using RentaZo.Common.ResFx;
using Res = RentaZo.Common.ResFx.ResourceUI;
using RentaZo.Common.Job;
using RentaZo.TranslationMemory.Common;
using RentaZo.Common.Remoting;
using System.ComponentModel;
using Bridarix.Utils.Serialization;
using ResMgr = RentaZo.Common.RentaZoResourceManager;
using System.Resources;
using RentaZo.Controls.Job;
using RentaZo.Controls;
using System.IO;
using System.Xml.Serialization;
using Bridarix.Utils.Threading;
using RentaZo.TranslationMemory.Import;
using RentaZo.Networking.Common;
using RentaZo.Common;
using RentaZo.TranslationMemory.Export;
using RentaZo.Networking.Common.Security;
using RentaZo.Controls.ResFx;
using RentaZo.Security;

namespace RentaZo.TranslationMemory.GUI
{
	/// <summary>
	/// Operation controller for sharing a local TM on the rentaZo server.
	/// </summary>
	public class ShareTMOnServerController : ShareResourceOnServerControllerBase<TMGlobalInfo>
	{
		#region Private fields
		/// <summary>
		/// Remote reference to the manager object that is used to access the TM API on the server.
		/// <remarks>Use only the getter of this property so the remote object
		/// is not initialized unless it is needed.</remarks>
		/// </summary>
		private IServerTranslationMemoryManager __serverTMManager;
		/// <summary>
		/// Remote reference to the manager object that is used to access the TM API on the server.
		/// </summary>
		private IServerTranslationMemoryManager serverTMManager
		{
			get
			{
				if (__serverTMManager == null)
				{
					__serverTMManager = RemotingObjectFactory.GetServerTranslationMemoryManager(serverUrl, RemotingGuiBehavior.Default);
				}
				return __serverTMManager;
			}
		}

		#endregion

		#region Constructor & init

		/// <summary>
		/// Instantiates a new <see cref="ShareTMOnServerController"/> instance and sets the required member variables.
		/// </summary>
		/// <param name="tmGlobalInfo">The info object of the TM being shareds.</param>
		/// <param name="serverUrl">The URL of the server to share the TM on.</param>
		public ShareTMOnServerController(TMGlobalInfo tmGlobalInfo, string serverUrl) : base(tmGlobalInfo, serverUrl)
		{
			// A null or empty server URL is reported as ArgumentNullException as well.
			if (tmGlobalInfo == null || string.IsNullOrEmpty(serverUrl))
				throw new ArgumentNullException();

			JobInfo.Description = string.Format(ResMgr.Instance.GetString("JobManagement.JobDescription.ShareTMOnServerController"), tmGlobalInfo.Name, serverUrl);
			this.JobInfo.JobTypeId = JobTypeIds.ExportTM;
		}
		#endregion

		#region IJobMaster Members

		/// <summary>
		/// Creates the exporter object.
		/// </summary>
		protected override void createExporter(string exportFilePath)
		{
			// Only local TMs can be exported to a zip here; a remote TM is rejected.
			if (localResourceInfo.TMType == TMType.Remote)
				throw new ApplicationException("Only a local TM can be exported this way.");

			// Confirms the engine can find the TM in its directory before export, so a missing TM
			// fails early with a clear message.
			TMInfo nfo = TMOperationsHelper.GetInfoFromEngine(localResourceInfo.Guid, localResourceInfo.Directory, false);
			if (nfo == null)
				throw new ApplicationException("TM not found.");

			exporter = new TMExporterToZip(localResourceInfo, Path.GetDirectoryName(exportFilePath),
				Path.GetFileName(exportFilePath), this);
		}
		#endregion

		protected override void beginShareOnServer(Guid uploadedFileId)
		{
			// Uses the same ignore behaviours as the reverse direction, so unknown properties in
			// the zip do not fail the server import.
			this.jobIdOnServer = serverTMManager.BeginImportFromZip(remoteResourceGuid, uploadedFileId, new TMImportParams()
			{
				TMStorageBehavior = TMStorageBehavior.CreateImport(TMNewPropertyBehavior.Ignore, TMNewPickListValueBehavior.Ignore, TMBadPropertyTypeBehavior.Ignore),
			});
		}

		protected override void afterShareFinished(bool shareOK)
		{
			if (shareOK && this.deleteAfterSuccessfullShare)
			{
				try
				{
					// A local TM that is locked by other work is kept, and only a warning is
					// logged; the share itself still counts as successful.
					TMFunctions.UnregisterAndDeleteLocal(localResourceInfo.Guid, true, true);
				}
				catch (ExclusionException)
				{
					this.JobInfo.LogWarning(ResMgr.Instance.GetString("ShareTMOnServerController.Exclusion.Message"));
				}
			}
		}

		protected override Guid LocalResourceGuid
		{
			get { return localResourceInfo.Guid; }
		}

		protected override bool createRemoteResource()
		{
			using (ShareOnServerForm dlg = new ShareOnServerForm(localResourceInfo.Name,
				PermissionsStore.Instance.HasStoredPermissionsForObject(serverUrl, localResourceInfo.Guid), formOKHandler))
			{
				if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
				{
					deleteAfterSuccessfullShare = !dlg.KeepTheLocalCopyAfterShare;
					return true;
				}
			}
			return false;
		}

		private void formOKHandler(CancelEventArgs ce, string tmName, bool reapplyPermissions)
		{
			// Called when the dialog's OK is pressed; setting ce.Cancel keeps the dialog open when
			// any step throws.
			JobConnectionData conn = new JobConnectionData(serverUrl);
			try
			{
				// Cleared first so a failed attempt does not leave a GUID from an earlier try.
				remoteResourceGuid = Guid.Empty;
				TMGlobalInfo remoteInfo = localResourceInfo.Clone();
				remoteInfo.Name = tmName;
				remoteInfo.Directory = null;
				remoteInfo.Guid = Guid.NewGuid();
				remoteInfo.ReadOnly = false;
				using (RemotingInvocationContext c = new RemotingInvocationContext(RemotingInvocationContext.TimeOutEnum.Long))
				{
					// When reapplying, permissions saved by an earlier removal from this server
					// are passed along; otherwise none are passed.
					remoteResourceGuid = TMFunctions.CreateRemoteAndPublish(conn, remoteInfo, reapplyPermissions ? PermissionsStore.Instance.Get(serverUrl, localResourceInfo.Guid) : null);
					TMMetaScheme scheme = TMFunctions.GetMetaScheme(localResourceInfo);
					if (scheme != null && !scheme.IsDefault())
					{
						serverTMManager.SetMetaScheme(conn, remoteResourceGuid, ByteBuffer.CompactSaveAndGetBytes(scheme));
					}
				}
				if (reapplyPermissions)
				{
					// Stored permissions are removed only after the publish succeeded, so a failed
					// attempt can still reapply them.
					PermissionsStore.Instance.Remove(serverUrl, localResourceInfo.Guid);
				}
			}
			catch
			{
				ce.Cancel = true;
				throw;
			}
		}

		protected override void releaseLocalResource()
		{
			// nothing
		}
	}
}
