using System;
using System.ComponentModel;
using System.Windows.Forms;
using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.Common.Remoting;
using RentaZo.Common.ResFx;
using RentaZo.Networking.Common;
using RentaZo.Networking.Common.Security;

namespace RentaZo.Controls.ResFx
{
	/// <summary>
	/// Shares a local light resource on a server (held by no part; written from BasicResourceControl, its caller, after
	/// the TM/TB/corpus share controllers): the user names the server copy, the resource is created there (with the
	/// permissions stored when it was last removed from that server, if asked), the local data is zipped, uploaded and
	/// imported by the server; the local copy is deleted afterwards unless the user keeps it.
	/// </summary>
	public class ShareLightResourceOnServerController : ShareResourceOnServerControllerBase<ResourceInfo>
	{
		private readonly string resourceTypeName;

		public ShareLightResourceOnServerController(string resourceTypeName, ResourceInfo localResourceInfo, string serverUrl)
			: base(localResourceInfo, serverUrl)
		{
			this.resourceTypeName = resourceTypeName;
			JobInfo.Description = String.Format(RentaZoResourceManager.Instance.GetResFxString("JobMessage.Description.ShareOnServer"), localResourceInfo.Name, serverUrl);
			JobInfo.JobTypeId = JobTypeIds.SyncLightResource;
		}

		/// <summary>The server copy's Guid (set once the user confirmed the share).</summary>
		public Guid RemoteResourceGuid
		{
			get { return remoteResourceGuid; }
		}

		protected override Guid LocalResourceGuid
		{
			get { return localResourceInfo.Guid; }
		}

		protected override bool createRemoteResource()
		{
			using (ShareOnServerForm form = new ShareOnServerForm(localResourceInfo.Name,
				PermissionsStore.Instance.HasStoredPermissionsForObject(serverUrl, localResourceInfo.Guid), formOKHandler))
			{
				if (form.ShowDialog() != DialogResult.OK)
					return false;
				deleteAfterSuccessfullShare = !form.KeepTheLocalCopyAfterShare;
				return true;
			}
		}

		private void formOKHandler(CancelEventArgs ce, string name, bool reapplyPermissions)
		{
			try
			{
				remoteResourceGuid = Guid.Empty;
				ResourceInfo remoteInfo = localResourceInfo.Clone();
				remoteInfo.Name = name;
				remoteInfo.Guid = Guid.NewGuid();
				remoteInfo.IsReadonly = false;
				if (reapplyPermissions)
				{
					ClientResourceManager.Instance.CreateResourceOnServerWithReapplyingPermissions(serverUrl, resourceTypeName, remoteInfo, PermissionsStore.Instance.Get(serverUrl, localResourceInfo.Guid));
					PermissionsStore.Instance.Remove(serverUrl, localResourceInfo.Guid);
				}
				else
				{
					ClientResourceManager.Instance.CreateResource(serverUrl, resourceTypeName, remoteInfo);
				}
				remoteResourceGuid = remoteInfo.Guid;
			}
			catch
			{
				ce.Cancel = true;
				throw;
			}
		}

		protected override void createExporter()
		{
			exporter = new LightResourceExporterToZip(resourceTypeName, localResourceInfo.Guid, localFilePath, serverUrl);
		}

		protected override void releaseLocalResource()
		{
		}

		protected override void beginShareOnServer()
		{
			if (uploadedFileGuid == Guid.Empty)
				uploadedFileGuid = JobInfo.JobId;
			jobIdOnServer = RemotingObjectFactory.GetServerServerResourceManager(serverUrl, RemotingGuiBehavior.Unattended)
				.BeginImportFromZip(resourceTypeName, remoteResourceGuid, uploadedFileGuid);
		}

		protected override void afterShareFinished(bool shareOK)
		{
			if (shareOK && deleteAfterSuccessfullShare)
				ClientResourceManager.Instance.DeleteResource(resourceTypeName, localResourceInfo);
		}

		protected override ResumableJobStateBase createJobState()
		{
			return new ShareLightResourceOnServerJobState
			{
				ResourceTypeName = resourceTypeName,
				LocalResourceInfo = localResourceInfo,
				ServerURL = serverUrl,
				DeleteAfterSuccessfullShare = deleteAfterSuccessfullShare,
				JobIdOnServer = jobIdOnServer,
				LocalFilePath = localFilePath,
				RemoteResourceGuid = remoteResourceGuid,
				UploadOffset = uploadOffset,
				UploadedFileGuid = uploadedFileGuid,
			};
		}

		/// <summary>The share's state, from which a suspended share resumes.</summary>
		[Serializable]
		public class ShareLightResourceOnServerJobState : RemoveResourceFromServerJobStateBase
		{
			public string ResourceTypeName;

			protected override IResumableJob createJobPrototypeWithThisState()
			{
				return new ShareLightResourceOnServerController(ResourceTypeName, LocalResourceInfo, ServerURL)
				{
					deleteAfterSuccessfullShare = DeleteAfterSuccessfullShare,
					jobIdOnServer = JobIdOnServer,
					localFilePath = LocalFilePath,
					remoteResourceGuid = RemoteResourceGuid,
					uploadOffset = UploadOffset,
					uploadedFileGuid = UploadedFileGuid,
				};
			}
		}
	}
}
