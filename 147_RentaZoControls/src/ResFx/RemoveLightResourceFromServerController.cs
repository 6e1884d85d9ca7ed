/*
 * Moves a light resource from a server to the local client as a job built on
 * RemoveResourceFromServerControllerBase. Before the job is registered, createLocalResource opens
 * a property form on a clone of the remote info and creates the local resource when the form is
 * committed. The job then has the server export the resource to a zip, and the importer built here
 * reads the downloaded file into the local resource. When the import succeeds and the remote copy
 * isn't kept, the server's permissions are stored for the local Guid and the remote resource is
 * deleted.
 */
namespace RentaZo.Controls.ResFx
{
	using System;
	
	using Job;
	
	using RentaZo.Common;
	using RentaZo.Common.Framework;
	using RentaZo.Common.ResFx;
	using RentaZo.Common.Remoting;
	using RentaZo.CoreStructures;
	using RentaZo.Networking.Common;
	using RentaZo.Networking.Common.Security;	
	using RentaZo.Security;
	using RentaZo.Security.Client;
		
	public class RemoveLightResourceFromServerController : RemoveResourceFromServerControllerBase<ResourceInfo, RentaZo.Common.Job.IGuiContext>
	{
		public delegate ILightResourcePropertyForm CreatePropertyFormDelegate(ResourceInfo info, CommitPropertyChangesDelegate<ResourceInfo> handleCommit, ShowModeEnum showMode, string urlOfServer, ShareRemoveModes shareRemoveMode);

		string resourceTypeString;
		private CreatePropertyFormDelegate createPropertyFormDelegate;

		IServerResourceManager __serverResourceManager;
		ISecurityManager __serverSecurityManager;

		/// <summary>
		/// Created on first use for the remote resource's URL with unattended remoting, then
		/// reused.
		/// </summary>
		private IServerResourceManager serverResourceManager
		{
			get
			{
				if (__serverResourceManager == null)
				{
					__serverResourceManager = RentaZo.Controls.RemotingObjectFactory.GetServerServerResourceManager(remoteResourceInfo.Url, RemotingGuiBehavior.Unattended);
				}
				return __serverResourceManager;
			}
		}

		private ISecurityManager serverSecurityManager
		{
			get
			{
				if (__serverSecurityManager == null)
				{
					__serverSecurityManager = new LocalizedSecurityManagerWrapper(RentaZo.Controls.RemotingObjectFactory.GetSecurityManager(remoteResourceInfo.Url, RemotingGuiBehavior.Unattended));
				}
				return __serverSecurityManager;
			}
		}

		public RemoveLightResourceFromServerController(string resourceType, ResourceInfo remoteResourceInfo, CreatePropertyFormDelegate createPropertyFormDelegate)
			:base(remoteResourceInfo, remoteResourceInfo.Url)
		{
			if (remoteResourceInfo == null) throw new ArgumentNullException();
			this.resourceTypeString = resourceType;
			this.createPropertyFormDelegate = createPropertyFormDelegate;
            // The localized text gets the resource name as its first format argument and the
            // server URL as its second.
            string description = RentaZoResourceManager.Instance.GetResFxString("JobMessage.Description.RemoveFromServer");
            description = String.Format(description, remoteResourceInfo.Name, remoteResourceInfo.Url);
			
            jobInfo.Description = description;
            jobInfo.JobTypeId = RentaZo.Common.Job.JobTypeIds.SyncLightResource;	
		}

		/// <summary>
		/// Throws unless the caller holds the ShareAsOwner right on the resource globally or has
		/// the admin role.
		/// </summary>
		public static void AssertCallerHasPermission(string urlOfServer, Guid resourceGuid)
		{
			SecurityHelper.AssertGlobalRightOrAdminRole(urlOfServer, resourceGuid, RentaZo.Security.ResourcePCR.Permissions.ShareAsOwner);			
		}

		#region implementation of RemoveResourceFromServerControllerBase methods

		/// <summary>
		/// Runs after the download, when localFilePath names the temp zip and localInfo holds the
		/// resource created locally.
		/// </summary>
		protected override void createImporter()
		{
            importer = new LightResourceImporterFromZip(resourceTypeString, localInfo.Guid, localFilePath, this, ClientSessionManager.Instance.GetServerVersion(serverUrl));
		}

		protected override void beginRemoveFromServer()
		{
			// The returned job id is what the base class checks and then waits on.
			jobIdOnServer = serverResourceManager.BeginExportToZip(resourceTypeString, remoteResourceInfo.Guid);
		}

		protected override void afterRemoveFinished(bool removeFinishedOk, bool keepRemoteCopy)
		{
			if (removeFinishedOk && !keepRemoteCopy)
			{
				// Permissions are read before the delete, while the server still holds the
				// resource, and are stored under the local Guid.
				PermissionsStore.Instance.Store(serverUrl, localInfo.Guid, serverSecurityManager.ListObjectPermissionsDetails(remoteResourceInfo.Guid, PCREnum.Resource));
				
				ClientResourceManager.Instance.DeleteResource(resourceTypeString, remoteResourceInfo);
			}
		}

		protected override bool createLocalResource()
		{
			if (localInfo != null)
			{
				return true;	// we already have the light resource
			}

			// from now, we have no local light resource, we just the position of the remote one
			var tempLocalInfo = remoteResourceInfo.Clone();
			tempLocalInfo.IsPublished = false;
			tempLocalInfo.RemoteInfo = null;

			using (ILightResourcePropertyForm propDlg = createPropertyFormDelegate(tempLocalInfo, handleResourceCreate, ShowModeEnum.Clone, tempLocalInfo.Url, ShareRemoveModes.Remove))
			{
				// Only a true dialog result counts; closing or cancelling the form leaves
				// localInfo null, so ExecuteRemoveResourceFromServer registers no job.
				return propDlg.ShowDialog() == true;
			}
		}

		private bool handleResourceCreate(RentaZo.Controls.ResFx.IResourcePropertyForm<ResourceInfo> propDlg)
		{			
			// Setting localInfo meets the precondition checked at the start of DoJob.
			ClientResourceManager.Instance.CreateResource("local client", resourceTypeString, propDlg.ResourceInfo);

			localInfo = propDlg.ResourceInfo;

			return true;
		}

		protected override Guid LocalResourceGuid
		{
			get { return localInfo.Guid; }
		}

		protected override Guid RemoteResourceGuid
		{
			get { return remoteResourceInfo.Guid; }
		}

		#endregion
	}
}
