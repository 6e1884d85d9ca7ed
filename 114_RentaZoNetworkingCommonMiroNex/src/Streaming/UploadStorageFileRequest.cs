/*
 * Carries a file upload as an unwrapped message contract. The file id travels as a header the
 * receiver must understand, and the stream forms the body.
 */
using System.ServiceModel;
using System.IO;

namespace RentaZo.Networking.Common.MiroNex.Streaming
{
    /// <summary>
    /// Contains parameters for a file upload operation
    /// </summary>
    [MessageContract(IsWrapped = false)]
    public class UploadStorageFileRequest
    {
        [MessageHeader(MustUnderstand = true)]
        public string FileId { get; private set; }

        [MessageBodyMember(Order = 1)]
        public Stream DataStream { get; private set; }
        
        public UploadStorageFileRequest(){}

        /// <summary>
        /// Stores the stream reference as given; nothing is read from it here.
        /// </summary>
        public UploadStorageFileRequest(string fileId, Stream dataStream)
        {
            FileId = fileId;
            DataStream = dataStream;
        }
    }
}
