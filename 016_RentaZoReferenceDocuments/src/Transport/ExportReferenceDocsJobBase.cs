using System;
using System.Collections.Generic;
using System.IO;
using Bridarix.Utils;
using RentaZo.Common;
using RentaZo.Common.Application;
using RentaZo.Common.Job;
using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework;
using RentaZo.ReferenceDocuments.Common;
using RentaZo.ReferenceDocuments.CorpusManager;
using RentaZo.TranslationEnvironment;
using RentaZo.Utils.Zip;

namespace RentaZo.ReferenceDocuments.Transport
{
	/// <summary>
	/// Exports reference documents of a corpus, each as a compressed XLIFF package (.mqxlz, the document in
	/// document.mqxliff, as ImportReferenceDocsHelper reads it back) written with the policy of its document type.
	/// Compressed in a single file, several documents go into one zip named exportFileName; one document is written
	/// as exportFileName.mqxlz; otherwise each document keeps its own name in exportDirectory.
	/// </summary>
	public abstract class ExportReferenceDocsJobBase<TGuiContext> : JobBaseWithExecutionContext<TGuiContext>
		where TGuiContext : IGuiContext
	{
		protected const string DocumentExtension = ".mqxlz";

		protected readonly List<RefDocInfo> docInfosToExport;
		protected readonly CorpusInfo corpusInfo;
		protected readonly XliffExportCompressOptions compressionOption;
		protected readonly string exportDirectory;
		protected readonly string exportFileName;

		protected ExportReferenceDocsJobBase(List<RefDocInfo> docInfosToExport, CorpusInfo corpusInfo, XliffExportCompressOptions compressionOption,
			string exportDirectory, string exportFileName)
		{
			this.docInfosToExport = new List<RefDocInfo>(docInfosToExport);
			this.corpusInfo = corpusInfo;
			this.compressionOption = compressionOption;
			this.exportDirectory = exportDirectory;
			this.exportFileName = exportFileName;
		}

		protected abstract CorpusProxy getCorpus(CorpusInfo corpusInfo);

		public override void DoJob()
		{
			Directory.CreateDirectory(exportDirectory);
			if (docInfosToExport.Count == 1)
			{
				exportDocument(getCorpus(corpusInfo), docInfosToExport[0], Path.Combine(exportDirectory, exportFileName + DocumentExtension));
			}
			else if (compressionOption == XliffExportCompressOptions.CompressInSingleFile)
			{
				string tempFolder;
				using (TempPathHelper.GetTempFolderForScope(out tempFolder))
				{
					exportDocumentsIntoFolder(tempFolder);
					ZipIOHelper.CompressDirectory(tempFolder, Path.Combine(exportDirectory, exportFileName + ".zip"));
				}
			}
			else
			{
				exportDocumentsIntoFolder(exportDirectory);
			}
		}

		/// <summary>Writes each document into the folder as name.mqxlz (a name used twice gets a number).</summary>
		protected void exportDocumentsIntoFolder(string folder)
		{
			Directory.CreateDirectory(folder);
			CorpusProxy corpus = getCorpus(corpusInfo);
			JobInfo.MaxGlobalProgress = docInfosToExport.Count;
			JobInfo.CurrentGlobalProgress = 0;
			foreach (RefDocInfo docInfo in docInfosToExport)
			{
				if (JobInfo.IsCancelled)
					return;
				string path = IOHelper.GetUniqueFileNameQuick(Path.Combine(folder, IOHelper.FileNameEncode(docInfo.Name) + DocumentExtension));
				exportDocument(corpus, docInfo, path);
				JobInfo.CurrentGlobalProgress++;
			}
		}

		private void exportDocument(CorpusProxy corpus, RefDocInfo docInfo, string filePath)
		{
			IXliffExportPolicy policy;
			if (docInfo.DocType == RefDocType.Binary)
			{
				policy = new BinaryRefDocXliffExportPolicy(docInfo, corpus, JobInfo);
			}
			else
			{
				DocumentRow[] rows;
				using (IDocumentStorageService storage = corpus.GetDocumentStorageService(docInfo))
					rows = storage.RetrieveDocument();
				switch (docInfo.DocType)
				{
					case RefDocType.Bilingual: policy = new BilingualRefDocXliffExportPolicy(docInfo, rows, corpus, JobInfo); break;
					case RefDocType.Monolingual: policy = new MonolingRefDocXliffExportPolicy(docInfo, rows, corpus, JobInfo); break;
					case RefDocType.Alignment: policy = new AlignmentRefDocXliffExportPolicy(docInfo, rows, corpus, JobInfo); break;
					default: throw new ArgumentOutOfRangeException(nameof(docInfo), docInfo.DocType, null);
				}
			}
			JobInfo.LogInfo(docInfo.Name);
			using (var exporter = new BilingualXliffExporter(filePath, policy, new BilingualXliffExportOptions { Compressed = true }, JobInfo))
				exporter.Export();
		}
	}
}
