using System;
using System.ServiceModel;
using System.Threading.Tasks;

namespace RentaZo.Networking.Common.MiroNex.Files
{
	/// <summary>
	/// Service that handles rentaZo's server-side filesystems. 
	/// </summary>
	[ServiceContract(Namespace = "http://bridarix.com/rentazo/v1")]
	public interface IFilesService
	{
		/// <summary>
		/// Returns information about project filesystem entries in a folder.
		/// </summary>
		[OperationContract]
		Task<FileSystemContents> ListProjectFilesystemFolder(ProjectFilesystemId filesystemid, ListProjectFilesystemOptions listRequest);

		/// <summary>
		/// Starts a background process that lists mass filesystem contents for 
		/// a project filesystem in a recursive way.
		/// </summary>
		[OperationContract]
		Task<Guid> BeginListProjectFilesystemRecursive(ProjectFilesystemId filesystemid, ListProjectFilesystemOptions listRequest);

		/// <summary>
		/// Deletes the specified files or folders from the filesystem.
		/// </summary>
		[OperationContract]
		Task TryDeleteFromProjectFilesystem(ProjectFilesystemId filesystemid, FilesystemEntryId[] filesFolders);

		/// <summary>
		/// Returns the bytes of the specified file in a project filesystem.
		/// </summary>
		[OperationContract]
		[Obsolete("Use StreamingManager.GetProjectFilesystemFileStream instead.")]
		Task<GetProjectFilesystemFileBytesResponse> GetProjectFilesystemFileBytes(ProjectFilesystemId filesystemid, FilesystemEntryId fileId, long offset, int amount);

		/// <summary>
		/// Creates a temp ZIP file of the given files/folders in a project filesystem, then start a background download about it.
		/// </summary>
		[OperationContract]
		Task<Guid> BeginProjectFilesystemZipContents(ProjectFilesystemId filesystemid, FilesystemEntryId[] filesFolders);

		/// <summary>
		/// Retrieves the list of project filesystems that the user has access rights for.
		/// </summary>
		[OperationContract]
		Task<ProjectFilesystemsList> ListProjectFilesystems();

		/// <summary>
		/// Begins a background process that searches in a filesystem.
		/// </summary>
		[OperationContract]
		Task<Guid> BeginSearchProjectFilesystem(ProjectFilesystemId filesystemid, SearchOptions options);

		/// <summary>
		/// Begins a background process that queries file sizes within a project filesystem folder.
		/// </summary>
		[OperationContract]
		Task<Guid> BeginGetProjectFilesystemFolderSize(ProjectFilesystemId filesystemid,
			FilesystemEntryId folder);
	}
}
