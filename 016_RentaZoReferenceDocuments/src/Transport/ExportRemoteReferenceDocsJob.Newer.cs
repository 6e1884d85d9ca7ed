using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Bridarix.Utils;
using Bridarix.Utils.Serialization;
using ICSharpCode.SharpZipLib.Zip;
using RentaZo.Common;
using RentaZo.Common.Application;
using RentaZo.Common.Job;
using RentaZo.Common.Remoting;
using RentaZo.Controls.Job;
using RentaZo.ReferenceDocuments.Common;
using RentaZo.ReferenceDocuments.CorpusManager;
using RentaZo.Utils.Zip;

namespace RentaZo.ReferenceDocuments.Transport
{
	/// <summary>
	/// The newer form of the remote corpus export that 158's ExportReferenceDocsJob and CorpusBatchExportJob run (a job
	/// with an execution context; ExportRemoteReferenceDocsJob.cs holds the older, resumable form taking a Form):
	/// the server exports the documents as a package, which is downloaded and unpacked into the export directory
	/// (a single entry takes the export file name).
	/// </summary>
	public class ExportRemoteReferenceDocsJob : JobBaseWithExecutionContext<IGuiContextOwnerForm>
	{
		private readonly CorpusInfo corpusInfo;
		private readonly List<RefDocInfo> docInfosToExport;
		private readonly XliffExportCompressOptions compressionOption;
		private readonly string exportDirectory;
		private readonly string exportFileName;

		public ExportRemoteReferenceDocsJob(List<RefDocInfo> docInfosToExport, CorpusInfo corpusInfo, XliffExportCompressOptions compressionOption,
			string exportDirectory, string exportFileName)
		{
			this.docInfosToExport = docInfosToExport == null ? null : new List<RefDocInfo>(docInfosToExport);
			this.corpusInfo = corpusInfo;
			this.compressionOption = compressionOption;
			this.exportDirectory = exportDirectory;
			this.exportFileName = exportFileName;
			JobInfo.Description = RentaZoResourceManager.Instance.GetString("Corpus.Export.Remote.ProgressTitle");
		}

		/// <summary>Every document of the corpus, in one package named after the file (without extension).</summary>
		public ExportRemoteReferenceDocsJob(CorpusInfo corpusInfo, string filePath)
			: this(null, corpusInfo, XliffExportCompressOptions.CompressInSingleFile, Path.GetDirectoryName(filePath), Path.GetFileNameWithoutExtension(filePath))
		{
		}

		public override void DoJob()
		{
			if (corpusInfo.IsLocal())
				throw new InvalidOperationException("Corpus is local.");
			var corpusManager = (IServerCorpusManager)RemotingClientHelper.Instance.GetObject(typeof(IServerCorpusManager), corpusInfo.ServerURL, "ServerCorpusManager");
			var jobManager = (IServerJobManager)RemotingClientHelper.Instance.GetObject(typeof(IServerJobManager), corpusInfo.ServerURL, "ServerJobManager");
			List<RefDocInfo> docs = docInfosToExport
				?? new ByteBuffer(corpusManager.ListDocuments(corpusInfo.Guid, null)).CreateAndCompactLoadArray(false, b => new RefDocInfo(b)).ToList();

			// Step 1: the server exports the documents.
			Guid serverJobId = corpusManager.BeginExportDocuments(new ReferenceDocumentsExportOptions
			{
				CorpusGuid = corpusInfo.Guid,
				DocumentGuids = docs.Select(d => d.ID).ToArray(),
				CompressionOption = compressionOption == XliffExportCompressOptions.CompressInSingleFile
					? UserApplicationData.CompressionOptions.CompressInSingleFile : UserApplicationData.CompressionOptions.None
			});
			ClientJobManager.Instance.RegisterServerJob(corpusInfo.ServerURL, serverJobId, false);
			try
			{
				while (!ClientJobManager.Instance.GetIsJobFinished(serverJobId) && !JobInfo.IsCancelled)
					Thread.Sleep(500);
				if (JobInfo.IsCancelled)
				{
					ClientJobManager.Instance.CancelJob(serverJobId);
					return;
				}
			}
			finally
			{
				if (!JobInfo.IsCancelled)
					ClientJobManager.Instance.EndJob(serverJobId);
			}

			// Step 2: the package is downloaded; step 3: unpacked.
			string package = Path.GetTempFileName();
			try
			{
				using (var output = new FileStream(package, FileMode.Create, FileAccess.Write))
				using (new RemotingInvocationContext(RemotingInvocationContext.TimeOutEnum.Long))
				{
					long offset = 0;
					int read;
					while ((read = jobManager.GetBytes(serverJobId, out byte[] bytes, out long total, offset)) > 0)
					{
						if (JobInfo.IsCancelled)
							return;
						output.Write(bytes, 0, read);
						offset += read;
						JobInfo.MaxProgress = (int)total;
						JobInfo.CurrentProgress = (int)offset;
					}
					jobManager.GetBytes(serverJobId, out _, out _, -1);
				}
				// A single entry takes the export file name (with the entry's extension); else every file entry is unpacked.
				string single = null;
				using (var zipFile = new ZipFile(package))
					if (zipFile.Count == 1 && !string.IsNullOrEmpty(exportFileName))
						single = ZipIOHelper.CombineWithoutParentTraversal(exportDirectory, exportFileName + Path.GetExtension(zipFile[0].Name));
				if (single != null)
					ZipIOHelper.ExtractSingleEntryFromZip(package, single);
				else if (!ZipIOHelper.ExtractFile(package, exportDirectory))
					throw new InvalidDataException("The exported package could not be unpacked.");
			}
			finally
			{
				IOHelper.DeleteFileRetry(package);
			}
		}
	}
}
