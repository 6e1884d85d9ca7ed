/*
 * Returns a downloaded file as a streamed message, with its length in a header and the data as the
 * body.
 */
using System;
using System.IO;
using System.ServiceModel;

namespace RentaZo.Networking.Common.Streaming
{
	[MessageContract]
	public class DownloadFileResponse : IDisposable
	{
		[MessageHeader]
		public readonly long FileLength;
		[MessageBodyMember]
		public readonly Stream DataStream;		
		public DownloadFileResponse() { }
		public DownloadFileResponse(Stream dataStream)
		{
			this.DataStream = dataStream;
			// Reads the stream's Length, so a stream that cannot report its length throws here.
			this.FileLength = dataStream.Length;
		}

		public void Dispose()
		{
			// Disposing the response also disposes the stream. The null check covers the
			// parameterless constructor, which leaves DataStream null.
			DataStream?.Dispose();
		}
	}
}
