/*
 * Implements the online project filesystem manager contract on the client by turning every
 * interface call into a blocking call on the inherited PostSync or PostSyncWith helper. Each
 * method packs its arguments into a request object and passes it with a route under
 * online-project-filesystem-manager and its own method name. It then returns the typed reply.
 * Methods named Begin hand back only the Guid the server replies with, and the class keeps no
 * state between calls.
 */
using RentaZo.Common.WCFCommunication.Compatibility;
using RentaZo.HttpApiClient.Abstractions;
using RentaZo.Networking.Common.ServerProject.OnlineProjectFilesystem;
using RentaZo.Server.Api.Desktop.Model.Networking.Common.ServerProject.OnlineProjectFilesystem;
using Microsoft.Extensions.Logging;
using System;
using System.ServiceModel;
namespace RentaZo.Desktop.Client.QuaroRex.Services
{
	public class OnlineProjectFilesystemManagerService : CompatibilityServiceBase, IOnlineProjectFilesystemManager, ICompatibilityService<IOnlineProjectFilesystemManager>, ICompatibilityService
	{
		private const string apiUrl = "online-project-filesystem-manager";
		/// <summary>
		/// Exposes this object itself as the contract implementation, so callers going through
		/// ICompatibilityService&lt;T&gt; reach the methods below.
		/// </summary>
		public IOnlineProjectFilesystemManager Service => this;
		/// <summary>
		/// Forwards logger, client and awaiter to the base class unchanged and always passes null
		/// as the fourth argument; the constructor has no logic of its own.
		/// </summary>
		public OnlineProjectFilesystemManagerService(ILogger<OnlineProjectFilesystemManagerService> logger, IApiClient client, ICompatibilityServiceAwaiter awaiter) : base(logger, client, awaiter, null)
		{
		}
		public override Bridarix.Utils.WCF.Server.ContractWithAddress ContractWithAddress => null;
		/// <summary>
		/// Reports the contract interface this class stands in for, the same one it implements.
		/// </summary>
		public override Type GetServiceContractType()
		{
			return typeof(IOnlineProjectFilesystemManager);
		}
		public FileSystemContents ListProjectFilesystemFolder(ProjectFilesystemId filesystemid, ListProjectFilesystemOptions listRequest)
		{
			// Both arguments are packed into one request object because the helper takes a single
			// body; the trailing string repeats the method name.
			return PostSyncWith<ListProjectFilesystemFolder_REQUEST, FileSystemContents>("online-project-filesystem-manager/list-project-filesystem-folder", new ListProjectFilesystemFolder_REQUEST(filesystemid, listRequest), "ListProjectFilesystemFolder");
		}
		public Guid BeginListProjectFilesystemRecursive(ProjectFilesystemId filesystemid, ListProjectFilesystemOptions listRequest)
		{
			return PostSyncWith<BeginListProjectFilesystemRecursive_REQUEST, Guid>("online-project-filesystem-manager/begin-list-project-filesystem-recursive", new BeginListProjectFilesystemRecursive_REQUEST(filesystemid, listRequest), "BeginListProjectFilesystemRecursive");
		}
		public void TryDeleteFromProjectFilesystem(ProjectFilesystemId filesystemid, FilesystemEntryId[] filesFolders)
		{
			// Uses the overload without a result type, so no reply value is read; an empty
			// filesFolders array is still sent as it is.
			PostSyncWith<TryDeleteFromProjectFilesystem_REQUEST>("online-project-filesystem-manager/try-delete-from-project-filesystem", new TryDeleteFromProjectFilesystem_REQUEST(filesystemid, filesFolders), "TryDeleteFromProjectFilesystem");
		}
		public byte[] GetProjectFilesystemFileBytes(ProjectFilesystemId filesystemid, FilesystemEntryId fileId, long offset, int amount, out long fileSize)
		{
			// The reply carries two values, the byte block in RETURN and the total file size,
			// because a single return value cannot also fill the out parameter.
			GetProjectFilesystemFileBytes_RESPONSE val = PostSyncWith<GetProjectFilesystemFileBytes_REQUEST, GetProjectFilesystemFileBytes_RESPONSE>("online-project-filesystem-manager/get-project-filesystem-file-bytes", new GetProjectFilesystemFileBytes_REQUEST(filesystemid, fileId, offset, amount), "GetProjectFilesystemFileBytes");
			// fileSize is assigned before returning, as C# requires for every out parameter on a
			// normal return.
			fileSize = val.fileSize;
			return val.RETURN;
		}
		public Guid BeginProjectFilesystemZipContents(ProjectFilesystemId filesystemid, FilesystemEntryId[] filesFolders)
		{
			return PostSyncWith<BeginProjectFilesystemZipContents_REQUEST, Guid>("online-project-filesystem-manager/begin-project-filesystem-zip-contents", new BeginProjectFilesystemZipContents_REQUEST(filesystemid, filesFolders), "BeginProjectFilesystemZipContents");
		}
		public Guid BeginProjectFilesystemsZipContents(ProjectFilesystemZipContent[] contentToZip)
		{
			return PostSyncWith<BeginProjectFilesystemsZipContents_REQUEST, Guid>("online-project-filesystem-manager/begin-project-filesystems-zip-contents", new BeginProjectFilesystemsZipContents_REQUEST(contentToZip), "BeginProjectFilesystemsZipContents");
		}
		public ProjectFilesystemsList ListProjectFilesystems()
		{
			// Takes no arguments, so the overload without a request body is used.
			return PostSync<ProjectFilesystemsList>("online-project-filesystem-manager/list-project-filesystems", "ListProjectFilesystems");
		}
		public Guid BeginSearchProjectFilesystem(ProjectFilesystemId filesystemid, SearchOptions options)
		{
			return PostSyncWith<BeginSearchProjectFilesystem_REQUEST, Guid>("online-project-filesystem-manager/begin-search-project-filesystem", new BeginSearchProjectFilesystem_REQUEST(filesystemid, options), "BeginSearchProjectFilesystem");
		}
		public Guid BeginGetProjectFilesystemFolderSize(ProjectFilesystemId filesystemid, FilesystemEntryId folder)
		{
			return PostSyncWith<BeginGetProjectFilesystemFolderSize_REQUEST, Guid>("online-project-filesystem-manager/begin-get-project-filesystem-folder-size", new BeginGetProjectFilesystemFolderSize_REQUEST(filesystemid, folder), "BeginGetProjectFilesystemFolderSize");
		}
	}
}
