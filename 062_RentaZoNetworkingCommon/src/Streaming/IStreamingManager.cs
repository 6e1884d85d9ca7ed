using RentaZo.Networking.Common.MiroNex.Files;
using System.IO;
using System.Security.Cryptography;
using System.ServiceModel;
using System.Threading.Tasks;

namespace RentaZo.Networking.Common.Streaming
{
	/// <summary>
	/// Stream-based operations need a binding with streamed transfer mode in the host
	/// configuration.
	/// </summary>
	[ServiceContract(Namespace = "http://bridarix.com/rentazo/v1")]
	public interface IStreamingManager
	{
		/// <summary>
		/// Upload file to be stored in job storage.
		/// </summary>
		/// <param name="request">The request, with the content stream.</param>
		[OperationContract]
		Task UploadFileToJobStorage(UploadStorageFileRequest request);

		[OperationContract]
		Task<DownloadFileResponse> DownloadFileFromJobStorage(DownloadStorageFileRequest request);

		/// <summary>
		/// Returns a raw Stream, so the caller must dispose it.
		/// </summary>
		[OperationContract]
		Task<Stream> GetProjectFilesystemFileStream(ProjectFilesystemId filesystemId, FilesystemEntryId fileId);
	}
}
