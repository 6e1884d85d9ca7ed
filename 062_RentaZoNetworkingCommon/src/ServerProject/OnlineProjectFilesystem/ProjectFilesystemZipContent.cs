/*
 * Serializable pair of a filesystem id and the entry ids inside it; Entries starts as an empty
 * array, not null.
 */
using System;

namespace RentaZo.Networking.Common.ServerProject.OnlineProjectFilesystem
{
	[Serializable]
	public class ProjectFilesystemZipContent
	{
		public ProjectFilesystemId FilesystemId { get; set; }

		public FilesystemEntryId[] Entries { get; set; } = Array.Empty<FilesystemEntryId>();
	}
}
