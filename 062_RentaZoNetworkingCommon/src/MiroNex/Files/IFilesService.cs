using System;
using System.Threading.Tasks;
using System.ServiceModel;

namespace RentaZo.Networking.Common.MiroNex.Files
{
	/// <summary>
	///     Access information and contents of filesystem folders.
	/// </summary>
	[ServiceContract(Namespace = "http://bridarix.com/rentazo/v1")]
	public interface IFilesService
	{
		/// <summary>
		///     Lists the direct contents of a folder.
		/// </summary>
		/// <param name="filesystemid">The folder do list contents from.</param>
		/// <param name="listRequest">A definition for the result set.</param>
		[OperationContract(Name = "ListProjectFilesystemFolder")]
		Task<FileSystemContents> ListProjectFilesystemFolder(ProjectFilesystemId filesystemid, ListProjectFilesystemOptions listRequest);

		/// <summary>
		///     Returns all the contents of a folder recursively.
		/// </summary>
		/// <param name="filesystemid">The folder to list contents from.</param>
		/// <param name="listRequest">A definition for the result set.</param>
		[OperationContract(Name = "BeginListProjectFilesystemRecursive")]
		Task<Guid> BeginListProjectFilesystemRecursive(ProjectFilesystemId filesystemid, ListProjectFilesystemOptions listRequest);

		/// <summary>
		///		Tries to remove the given files/folders from a folder.
		/// </summary>
		/// <param name="filesystemid">The filesystem from whom files should be deleted.</param>
		/// <param name="filesFolders">The items that should be deleted (files AND folders).</param>
		[OperationContract(Name = "TryDeleteFromProjectFilesystem")]
		Task TryDeleteFromProjectFilesystem(ProjectFilesystemId filesystemid, FilesystemEntryId[] filesFolders);

#pragma warning disable CS0618 // Type or member is obsolete
		/// <summary>
		///     Read a file in parts and send the bytes to be assembled in the client.
		/// </summary>
		/// <param name="filesystemid">The filesystem serving as a virtual folder beginning of the path to the file.</param>
		/// <param name="fileId">The filename (with relative path from the filesystem) to be read.</param>
		/// <param name="offset">Position of the part.</param>
		/// <param name="amount">Amount of bytes read.</param>
		[OperationContract(Name = "GetProjectFilesystemFileBytes")]
		[Obsolete("Use StreamingManager.GetProjectFilesystemFileStream instead.")]
		Task<GetProjectFilesystemFileBytesResponse> GetProjectFilesystemFileBytes(ProjectFilesystemId filesystemid, FilesystemEntryId fileId, long offset, int amount);
#pragma warning restore CS0618

		/// <summary>
		/// Create an archive with the contents of the specified folders and files and returned it as a stream.
		/// </summary>
		/// <param name="filesystemid">The filesystem serving as a virtual folder beginning of the path to the file.</param>
		/// <param name="filesFolders">Items to archive.</param>
		[OperationContract(Name = "BeginProjectFilesystemZipContents")]
		Task<Guid> BeginProjectFilesystemZipContents(ProjectFilesystemId filesystemid,
			FilesystemEntryId[] filesFolders);

		/// <summary>
		///     Lists accessible filesystems on this service object.
		/// </summary>
		[OperationContract(Name = "ListProjectFilesystems")]
		Task<ProjectFilesystemsList> ListProjectFilesystems();

		/// <summary>
		///     Search the specified filesystem (for which the current user has a read privilege).
		/// </summary>
		/// <param name="filesystemid">Filesystem Identifier.</param>
		[OperationContract(Name = "BeginSearchProjectFilesystem")]
		Task<Guid> BeginSearchProjectFilesystem(ProjectFilesystemId filesystemid, SearchOptions options);
        
		/// <summary>
		///     Gets the size in bytes of the specified folder.
		/// </summary>
		/// <param name="filesystemid">Filesystem Identifier.</param>
		/// <param name="folder">The folder(s) to measure size of.</param>
		[OperationContract(Name = "BeginGetProjectFilesystemFolderSize")]
		Task<Guid> BeginGetProjectFilesystemFolderSize(ProjectFilesystemId filesystemid, FilesystemEntryId folder);
	}
}
