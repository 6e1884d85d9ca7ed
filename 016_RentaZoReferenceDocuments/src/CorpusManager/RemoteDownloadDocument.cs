using System;
using System.IO;
using Bridarix.Utils;
using RentaZo.Common.Job;
using RentaZo.CoreStructures;
using RentaZo.ReferenceDocuments.Common;

namespace RentaZo.ReferenceDocuments.CorpusManager
{
	/// <summary>
	/// Download of a server-stored reference document for RemoteDocumentStorageService.RetrieveDocument, in no part:
	/// written from its call. The server prepares the document as a job; when the job has finished its result file is
	/// downloaded to a temporary folder and read with RefDocBinaryImporter, which writes the previews to a new folder.
	/// </summary>
	static class RemoteDownloadDocument
	{
		public static DocumentRow[] DownloadRefDoc(string serverUrl, Guid corpusGuid, RefDocInfo docInfo, out string previewFolder, out TagDefinition tagDefinition, out ExternalPreviewInfo externalPreviewInfo)
		{
			if (docInfo == null || String.IsNullOrEmpty(serverUrl))
				throw new ArgumentNullException(docInfo == null ? "docInfo" : "serverUrl");

			IServerCorpusManager manager = RentaZo.Common.Remoting.RemotingClientHelper.Instance.GetObject<IServerCorpusManager>(serverUrl, "ServerCorpusManager");
			Guid jobGuid = manager.BeginGetDocument(corpusGuid, docInfo.ID);
			ClientJobManager.Instance.RegisterServerJob(serverUrl, jobGuid, false);
			try
			{
				ClientJobManager.Instance.WaitForJobToFinish(jobGuid, false, false);
			}
			finally
			{
				ClientJobManager.Instance.EndJob(jobGuid);
			}

			string downloadFolder = Path.Combine(TempPathHelper.GetTempPathC(), Guid.NewGuid().ToString());
			Directory.CreateDirectory(downloadFolder);
			string preview = Path.Combine(TempPathHelper.GetTempPathC(), Guid.NewGuid().ToString());
			try
			{
				string file = Path.Combine(downloadFolder, docInfo.Name + docInfo.OriginalExtension);
				RentaZo.Controls.Utils.ClientUploaderDownloader.DownloadFile(serverUrl, jobGuid, file, null, true);
				RefDocBinaryImporter importer = new RefDocBinaryImporter();
				importer.Import(file, preview);
				previewFolder = preview;
				tagDefinition = importer.TagDefinition;
				externalPreviewInfo = importer.ExternalPreviewInfo;
				return importer.DocumentRows;
			}
			catch
			{
				if (Directory.Exists(preview))
					IOHelper.DeleteDirectoryRetry(preview, true);
				throw;
			}
			finally
			{
				if (Directory.Exists(downloadFolder))
					IOHelper.DeleteDirectoryRetry(downloadFolder, true);
			}
		}
	}
}
