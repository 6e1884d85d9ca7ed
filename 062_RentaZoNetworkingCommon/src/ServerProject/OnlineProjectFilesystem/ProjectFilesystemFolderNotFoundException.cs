/*
 * Exception for an invalid folder path. It always uses the same message source and string id, and
 * its protected constructor restores it from serialization data.
 */
using System;
using System.Runtime.Serialization;
using RentaZo.Common;

namespace RentaZo.Networking.Common.ServerProject.OnlineProjectFilesystem
{
	[Serializable]
	public class ProjectFilesystemFolderNotFoundException : ProjectFilesystemIOException
	{
		public ProjectFilesystemFolderNotFoundException() : base(ExceptionMessageSources.OnlineProjectFilesystem, "OnlineProjectFilesystem.Exception.InvalidPath")
		{
		}

		protected ProjectFilesystemFolderNotFoundException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
	}
}
