/*
 * Requests a stored file by Guid. The one-argument constructor leaves KeepFileAfterDownload false,
 * and the two-argument constructor chains to it before setting that flag.
 */
using System;
using System.ServiceModel;

namespace RentaZo.Networking.Common.Streaming
{
	[MessageContract]
	public class DownloadStorageFileRequest
	{
		[MessageBodyMember]
		public readonly Guid FileId;
		[MessageBodyMember]
		public readonly bool KeepFileAfterDownload;
		
		public DownloadStorageFileRequest()
		{
		}

		public DownloadStorageFileRequest(Guid fileId)
		{
			FileId = fileId;
		}

		public DownloadStorageFileRequest(Guid fileId, bool keepFileAfterDownload) : this(fileId)
		{
			KeepFileAfterDownload = keepFileAfterDownload;
		}
	}
}
