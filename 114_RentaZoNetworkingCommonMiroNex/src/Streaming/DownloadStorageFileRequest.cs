/*
 * Carries a file download request as an unwrapped message contract. The body holds the file Guid
 * first and then a flag for keeping the file after download.
 */
using System;
using System.ServiceModel;

namespace RentaZo.Networking.Common.MiroNex.Streaming
{
    /// <summary>
    /// Parameters of a file download request
    /// </summary>
    [MessageContract(IsWrapped = false)]
    public class DownloadStorageFileRequest
    {
        [MessageBodyMember(Order = 1)]
        public Guid FileId { get; private set; }

        [MessageBodyMember(Order = 2)]
        public bool KeepFileAfterDownload { get; private set; }
        
        public DownloadStorageFileRequest(){}

        /// <summary>
        /// KeepFileAfterDownload stays false here, the same as calling the two-argument constructor
        /// with false.
        /// </summary>
        public DownloadStorageFileRequest(Guid fileId)
        {
            FileId = fileId;
        }

        public DownloadStorageFileRequest(Guid fileId, bool keepFileAfterDownload)
        {
            FileId = fileId;
            KeepFileAfterDownload = keepFileAfterDownload;
        }
    }
}
