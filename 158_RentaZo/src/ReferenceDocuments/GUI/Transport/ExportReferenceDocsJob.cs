using System;
using System.Collections.Generic;
using System.IO;
using RentaZo.Common.Job;
using RentaZo.ReferenceDocuments.Common;
using RentaZo.Common.Application;
using System.Windows.Forms;
using RentaZo.ReferenceDocuments.CorpusManager;
using Bridarix.Utils;
using ICSharpCode.SharpZipLib.Zip;
using RentaZo.Controls.Job;
using RentaZo.ReferenceDocuments.Transport;
using RentaZo.DocConverterFramework;
using Path = System.IO.Path;

namespace RentaZo.ReferenceDocuments.GUI.Transport
{
	public class ExportReferenceDocsJob : ExportReferenceDocsJobBase<IGuiContextOwnerForm>
	{
		#region Public static interface

		/// <summary>
		/// Creates and executes an export job and exports the given reference documents (given as an array) using the passed corpus ID
		/// </summary>
		/// <param name="ownerForm"></param>
		/// <param name="docInfosToExport"></param>
		/// <param name="corpusInfo">Corpus ID</param>
		/// <param name="exportDirectory"></param>
		public static void CreateAndExecuteExporter(Form ownerForm,
				List<RefDocInfo> docInfosToExport, CorpusInfo corpusInfo, XliffExportCompressOptions compressionOption,
				String exportDirectory, String exportFileName)
		{
			ExportReferenceDocsJob exporter;
			if (corpusInfo.IsLocal())
			{
				exporter = new ExportReferenceDocsJob(docInfosToExport, corpusInfo, compressionOption, exportDirectory, exportFileName);
				ClientJobExecuter.ExecuteWithProgressForm(exporter, ownerForm);
			}
			else
			{
				ExportRemoteReferenceDocsJob exporterForRemoteDocs = new ExportRemoteReferenceDocsJob(docInfosToExport, corpusInfo,
					compressionOption, exportDirectory, exportFileName);
				ClientJobExecuter.ExecuteWithHideableProgress(exporterForRemoteDocs, ownerForm, true, true);
			}
		}

		/// <summary>
		/// Exports a single binary corpus document
		/// </summary>
		public static void ExportSingleBinaryRefDoc(RefDocInfo docInfo, CorpusInfo corpusInfo,
				String exportDirectory, String exportFileName)
		{
			// RetrieveBinaryDocument returns a temporary file; it is copied, overwriting any
			// existing target, and then removed.
			string tempDocFile = CorpusFunctions.GetCorpus(corpusInfo).RetrieveBinaryDocument(docInfo);
			// The target name is the given file name plus the document's original extension, so
			// exportFileName is expected to have no extension.
			try
			{
				File.Copy(tempDocFile, Path.Combine(exportDirectory, exportFileName + docInfo.OriginalExtension), true);
			}
			finally
			{
				IOHelper.DeleteFileRetry(tempDocFile);
			}
		}

		/// <summary>
		/// Create and execute an exporter for the given reference documents with the given output stream as a container.
		/// If the corpus is converted to not be local (TMService for example), the call will fail.
		/// </summary>
		/// <param name="ownerForm"></param>
		/// <param name="docInfosToExport"></param>
		/// <param name="corpusInfo">Local corpus ID</param>
		/// <param name="baseEntryName"></param>
		public static void CreateAndExecuteExporter_ZipOnly(Form ownerForm, List<RefDocInfo> docInfosToExport,
				CorpusInfo corpusInfo, string baseEntryName,
				JobInfo.JobStatusChangedHandler jobStatusChanged, ZipOutputStream packageZip)
		{
			// Only local corpora can be exported here, because the documents are written
			// synchronously into a temporary folder before being zipped.
			if (!corpusInfo.IsLocal())
			{
				throw new ArgumentException("CreateAndExecuteExporter_ZipOnly can only be used with a local corpora");
			}

			string tempFolder;
			// The temporary folder exists only inside this scope, so every entry has to be fully
			// written to the stream before the using block ends.
			using (TempPathHelper.GetTempFolderForScope(out tempFolder))
			{
				// Export the corpus into that folder. Use ExportReferenceDocsJob
				ExportReferenceDocsJob exporter = new ExportReferenceDocsJob(docInfosToExport, corpusInfo, XliffExportCompressOptions.ExportIndividually, null, null);
				exporter.exportDocumentsIntoFolder(tempFolder);

				// Add the files packed in the folder to dataOutputStream
				int bytesRead;
				int bufferSize = 65536;
				byte[] buffer = new byte[bufferSize];
				DirectoryInfo dirInfo = new DirectoryInfo(tempFolder);
				// Only top-level files are added; subfolders in the temporary folder are not
				// included.
				foreach (FileInfo fileInfo in dirInfo.GetFiles())
				{
					// Entries sit under baseEntryName, e.g. base "docs" and file "a.txt" become
					// "docs\a.txt", with a backslash separator.
					string fileName = baseEntryName + "\\" + fileInfo.Name;
					ZipEntry entry = new ZipEntry(fileName);
					entry.Flags = 6;
					// The caller owns packageZip and must finish and close it; this method only
					// appends entries to it.
					packageZip.PutNextEntry(entry);

					using (FileStream fileStream = new FileStream(fileInfo.FullName, FileMode.Open, FileAccess.Read))
					{
						// Copies in 64 KB blocks so a large document is never loaded into memory
						// whole.
						while ((bytesRead = fileStream.Read(buffer, 0, buffer.Length)) > 0)
						{
							packageZip.Write(buffer, 0, bytesRead);
						}
					}
				}
			}
		}

		/// <summary>
		/// Creates and executes an export job, and exports all the reference documents in the corpus
		/// specified by the corpus ID
		/// </summary>
		/// <param name="ownerForm"></param>
		/// <param name="corpusInfo">Corpus ID</param>
		/// <param name="filePath">the ParentDirectory of the path will specify the Directory the corpus will be exported to, while the fileName(without extension)
		/// will specify the file name of the export. Mulitple documents will be packed into a zip named filename, unless only one document is to be exported.
		/// In this case, File will be named fileName.{original extension}
		/// </param>
		public static void CreateAndExecuteExporter(Form ownerForm, CorpusInfo corpusInfo, string filePath)
		{
			ExportReferenceDocsJob exporter;
			if (corpusInfo.IsLocal())
			{
				exporter = new ExportReferenceDocsJob(corpusInfo, filePath);
				ClientJobExecuter.ExecuteWithProgressForm(exporter, ownerForm);
			}
			else
			{
				ExportRemoteReferenceDocsJob exporterForRemoteDocs = new ExportRemoteReferenceDocsJob(corpusInfo, filePath);
				ClientJobExecuter.ExecuteWithHideableProgress(exporterForRemoteDocs, ownerForm, true, true);
			}
		}

		#endregion

		#region Construction

		protected ExportReferenceDocsJob(List<RefDocInfo> docInfosToExport, CorpusInfo corpusInfo, XliffExportCompressOptions compressionOption,
				String exportDirectory, String exportFileName)
			: base(docInfosToExport, corpusInfo, compressionOption, exportDirectory, exportFileName)
		{
		}
		
		public ExportReferenceDocsJob(CorpusInfo corpusInfo, string filePath)
			: base(CorpusFunctions.GetCorpus(corpusInfo).ListDocuments(), corpusInfo, XliffExportCompressOptions.CompressInSingleFile, Path.GetDirectoryName(filePath), Path.GetFileNameWithoutExtension(filePath))
		{
		}
		#endregion

		#region Overrides and other methods

		protected override CorpusProxy getCorpus(CorpusInfo corpusInfo)
		{
			return CorpusFunctions.GetCorpus(corpusInfo);
		}

		#endregion
	}
}
