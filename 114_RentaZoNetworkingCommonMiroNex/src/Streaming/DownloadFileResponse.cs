using System;
using System.ServiceModel;
using System.IO;

namespace RentaZo.Networking.Common.MiroNex.Streaming
{
    /// <summary>
    /// Used as a response to the download file operation. Encapsulates the stream to a file with its length.
    /// </summary>
    [MessageContract(IsWrapped = false)]
    public class DownloadFileResponse: IDisposable
    {
        /// <summary>
        /// Sent as a header because an unwrapped message contract with a Stream body allows only
        /// that one body member.
        /// </summary>
        [MessageHeader(MustUnderstand = true)]
        public long FileLength { get; private set; }

        [MessageBodyMember(Order = 1)]
        public Stream DataStream { get; private set; }
        
        public DownloadFileResponse() {}

        /// <summary>
        /// Reading Length throws for streams that cannot seek, and a null stream throws here too.
        /// </summary>
        public DownloadFileResponse(Stream dataStream)
        {
            DataStream = dataStream;
            FileLength = dataStream.Length;
        }

        /// <summary>
        /// Disposing the response also disposes the stream it holds.
        /// </summary>
        public void Dispose()
        {
            if(DataStream != null)
                DataStream.Dispose();
        }
    }
}
