/*
 * Serializable options for listing a project filesystem: a NoCache flag and an entry path.
 */
using System;

namespace RentaZo.Networking.Common.ServerProject.OnlineProjectFilesystem
{
	[Serializable]
	public class ListProjectFilesystemOptions
	{
		public bool NoCache;

		public FilesystemEntryId Path;
	}
}
