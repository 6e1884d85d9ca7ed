using System;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Files
{
	#region "Web service data structures"

	/// <summary>
	/// A parameter class containing the options for listing the content of a directory
	/// </summary>
	[DataContract]
	public class ListProjectFilesystemOptions
	{
		/// <summary>
		/// Set to true to ask the server not to serve the listing from its cache.
		/// </summary>
		[DataMember]
		public bool NoCache;
		/// <summary>
		/// Directory to list within the project file system.
		/// </summary>
		[DataMember]
		public FilesystemEntryId Path;
	}

	/// <summary>
	/// A parameter class containing the options for searching for a term
	/// </summary>
	[DataContract]
	public class SearchOptions
	{
		[DataMember]
		public bool NoCache;
		/// <summary>
		/// Searched under Path, with NoCache working as in the listing options.
		/// </summary>
		[DataMember]
		public String SearchExpression;
		[DataMember]
		public FilesystemEntryId Path;
	}

	/// <summary>
	/// An entry in filesystem (file or directory)
	/// </summary>
	[DataContract]
	public class FilesystemEntry
	{
		[DataMember]
		public bool IsDirectory;
		[DataMember]
		public String Name;
		/// <summary>
		/// Only meaningful when IsDirectory is false.
		/// </summary>
		[DataMember]
		public long FileSizeBytes;
		[DataMember]
		public DateTime Created;
	}

	/// <summary>
	/// A list of projects filesystems to which the user has access
	/// </summary>
	[DataContract]
	public class ProjectFilesystemsList
	{
		[DataMember]
		public ProjectFilesystemId[] Filesystems;
	}

	/// <summary>
	/// Structure containing the entire content of a filesystem
	/// </summary>
	[DataContract]
	public class FileSystemContents
	{
		[DataMember]
		public FilesystemEntry[] Contents;
	}

	/// <summary>
	/// Structure containing the binary content of a file with its file size
	/// </summary>
	[DataContract]
	public class GetProjectFilesystemFileBytesResponse
	{
		[DataMember]
		public readonly byte[] Data;
		/// <summary>
		/// Stated separately from Data, so callers should not assume it always equals Data.Length.
		/// </summary>
		[DataMember]
		public readonly long FileSize;

		public GetProjectFilesystemFileBytesResponse(byte[] data, long fileSize)
		{
			Data = data;
			FileSize = fileSize;
		}
	}
	#endregion
}
