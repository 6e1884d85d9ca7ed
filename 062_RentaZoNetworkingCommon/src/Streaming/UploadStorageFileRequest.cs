/*
 * Uploads a file as a stream body, with the file id, held as a string here, sent as a message
 * header.
 */
using System.IO;
using System.ServiceModel;

namespace RentaZo.Networking.Common.Streaming
{
	[MessageContract]
	public class UploadStorageFileRequest
	{
		[MessageHeader]
		public readonly string FileId;

		[MessageBodyMember]
		public readonly Stream DataStream;

		public UploadStorageFileRequest() { }
		public UploadStorageFileRequest(string fileId, Stream dataStream)
		{
			this.FileId = fileId;
			this.DataStream = dataStream;
		}

	}
}
