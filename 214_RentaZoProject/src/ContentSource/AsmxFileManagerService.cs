/*
 * Adapts a generated web-service proxy to the IFileManagerService interface by forwarding each
 * call unchanged to one proxy instance. The proxy's endpoint is fixed when the object is built.
 * Uploads and downloads work in chunks: a Begin call returns a Guid, and the chunk calls and the
 * End call take that Guid. Callers therefore run Begin, then repeated chunk calls, then End.
 */
using System;
using RentaZo.Networking.Common.ServerProject;
namespace RentaZo.Project.ContentSource
{
	public class AsmxFileManagerService : IFileManagerService
	{
		private RentaZo.Project.FileManagerService.FileManagerService fileManagerService;

		public AsmxFileManagerService(string providerAddress)
		{
			var service = new RentaZo.Project.FileManagerService.FileManagerService();
			this.fileManagerService = service;	
			// CpHelper throws ArgumentException here unless the provider address is an absolute
			// http or https URL, so a bad address fails at construction rather than at the first
			// call.
			this.fileManagerService.Url = CpHelper.GetFileManagerServiceUrl(providerAddress);
		}

		public Guid BeginChunkedFileUpload(string fileName, bool isZipped)
		{
			return this.fileManagerService.BeginChunkedFileUpload(fileName, isZipped);
		}

		public void AddNextFileChunk(Guid fileIdAndSessionId, byte[] fileData)
		{
			this.fileManagerService.AddNextFileChunk(fileIdAndSessionId, fileData);
		}

		public void EndChunkedFileUpload(Guid fileIdAndSessionId)
		{
			this.fileManagerService.EndChunkedFileUpload(fileIdAndSessionId);
		}

		public Guid BeginChunkedFileDownload(Guid fileGuid, bool zip, out string fileName, out int fileSize)
		{
			return this.fileManagerService.BeginChunkedFileDownload(fileGuid, zip, out fileName, out fileSize);
		}

		public byte[] GetNextFileChunk(Guid sessionId, int byteCount)
		{
			return this.fileManagerService.GetNextFileChunk(sessionId, byteCount);
		}

		public void EndChunkedFileDownload(Guid sessionId)
		{
			this.fileManagerService.EndChunkedFileDownload(sessionId);
		}

		public void DeleteFile(Guid fileGuid)
		{
			this.fileManagerService.DeleteFile(fileGuid);
		}
	}
}
