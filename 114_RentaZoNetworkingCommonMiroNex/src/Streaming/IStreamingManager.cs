/*
 * Declares a streaming contract for uploading and downloading job storage files and for reading a
 * project filesystem file. GetProjectFilesystemFileStream returns a bare Stream, which WCF sends
 * as the entire message body.
 */
using System.IO;
using System.ServiceModel;
using System.Threading.Tasks;
using RentaZo.Networking.Common.MiroNex.Files;

namespace RentaZo.Networking.Common.MiroNex.Streaming
{
    [ServiceContract(Namespace = "http://bridarix.com/rentazo/v1")]
    public partial interface IStreamingManager
    {
		[OperationContract]
		Task<DownloadFileResponse> DownloadFileFromJobStorage(DownloadStorageFileRequest request);

		[OperationContract]
        Task<Stream> GetProjectFilesystemFileStream(ProjectFilesystemId filesystemId, FilesystemEntryId fileId);

        [OperationContract]
        Task UploadFileToJobStorage(UploadStorageFileRequest request);
	}
}
