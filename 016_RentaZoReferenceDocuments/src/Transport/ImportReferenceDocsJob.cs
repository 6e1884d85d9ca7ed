/*
 * Imports reference documents into a corpus from a list of files. Each .xlf file is imported
 * directly. Each .xlz or .zip archive is unpacked into a fresh temp folder, and each extracted
 * file is imported. The namespace declared on the xliff root picks the bilingual, monolingual or
 * alignment importer. A failure on one inner file is logged as a warning and the loop goes on. A
 * listed file counts as imported only when every inner file succeeds, and Result ends up holding
 * that count.
 */
using System;
using System.Collections.Generic;
using System.Text;
using RentaZo.ReferenceDocuments.Common;
using System.Windows.Forms;
using RentaZo.Common.Job;
using RentaZo.Common.Utils;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;
using System.Xml;
using RentaZo.ReferenceDocuments.Exchange;
using RentaZo.ReferenceDocuments.CorpusManager;
using RentaZo.Common;
using RentaZo.DocConverters.XLIFF;
using IOHelper = Bridarix.Utils.IOHelper;

namespace RentaZo.ReferenceDocuments.Transport.Legacy
{
	public class ImportReferenceDocsJob : JobWithProgressFormBase
	{
		/// <summary>
		/// Each importer call obtains its corpus through this virtual method, so a subclass can
		/// supply another one.
		/// </summary>
		protected virtual CorpusProxy getCorpus(CorpusInfo coprusInfo) 
        {
			return ClientCorpusManager.Instance.GetCorpus(coprusInfo);
		}

		private CorpusInfo corpusInfo;
        protected List<string> fileNames = new List<string>();

		/// <summary>
		/// Instantiate an import job for local import.
		/// </summary>
		protected ImportReferenceDocsJob(Form ownerForm, CorpusInfo corpusInfo, List<string> fileNames) : base(ownerForm)
		{
			this.corpusInfo = corpusInfo;
			this.fileNames = fileNames;
			// Result stays null until DoJob sets the imported count.
			Result = null;
		}

		/// <summary>
		/// Create an appropriate importer job based on the location of the corpus in question.
		/// </summary>
        public static JobBase CreateImporter(Form ownerForm, CorpusInfo corpusInfo, List<string> fileNames)
		{
			// Local corpora are imported by this job; any other corpus goes to the remote job.
			if(corpusInfo.IsLocal())
				return new ImportReferenceDocsJob(ownerForm, corpusInfo, fileNames);
			else
				return new ImportRemoteReferenceDocsJob(corpusInfo, fileNames); // the built remote job (016): its owner form is the one its executer shows it with
		}

		public override void UpdateResourceLastUsedTime()
		{
		}

		public override void DoJob()
		{
			int numImported = 0;
			// Global progress counts listed files, while the inner progress counts the files taken
			// from one listed file.
			JobInfo.MaxGlobalProgress = fileNames.Count;
			JobInfo.HasNonGradualGlobalProgress = true;
            for (int i = 0; i < fileNames.Count; i++)
            {
                this.JobInfo.LogInfo(String.Format(RentaZoResourceManager.Instance.GetString("ReferenceDocuments.ImportJob.ImportStarted"), fileNames[i]));
                List<string> files = new List<string>();
                String tempFolderName = IOHelper.GetUniqueSubfolder(Bridarix.Utils.TempPathHelper.GetTempPathC(), "refxlfimp");
                // The extension is compared in lower case, so ".XLZ" is accepted. Any other
                // extension throws outside the try below and ends the whole job.
                switch (Path.GetExtension(fileNames[i].ToLower()))
                {
                    case ".xlf":
                        files.Add(fileNames[i]);
                        break;
                    case ".xlz":
                    case ".zip":
                        ExtractFile(fileNames[i], tempFolderName);
                        // Directory.GetFiles lists only the folder's top level, so entries
                        // extracted into subfolders are not imported.
                        files.AddRange(Directory.GetFiles(tempFolderName));
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }

                this.JobInfo.MaxProgress = files.Count;
                this.JobInfo.CurrentProgress = 0;
                int numDocsImportedFromFile = 0;
                for (int currFileIdx = 0; currFileIdx < files.Count; currFileIdx++)
                {
                    // Per-file start and finish messages are logged only for archives; a lone .xlf
                    // gets just the outer messages.
                    if (Path.GetExtension(fileNames[i].ToLower()) != ".xlf")
                        this.JobInfo.LogInfo(String.Format(RentaZoResourceManager.Instance.GetString("ReferenceDocuments.ImportJob.InnerImportStarted"), Path.GetFileName(files[currFileIdx])));
                    try
                    {
                        RefDocType doctype = DetermineDocType(files[currFileIdx]);
                        switch (doctype)
                        {
                            case RefDocType.Bilingual:
                                if (BiLingXliffImporter.ImportDocument(files[currFileIdx], corpusInfo, getCorpus(corpusInfo)))
                                    numDocsImportedFromFile++;
                                break;
                            case RefDocType.Monolingual:
                                if (MonoLingXliffImporter.ImportDocument(files[currFileIdx], corpusInfo, getCorpus(corpusInfo)))
                                    numDocsImportedFromFile++;
                                break;
                            case RefDocType.Alignment:
                                if (AlignmentXliffImporter.ImportDocument(files[currFileIdx], corpusInfo, getCorpus(corpusInfo)))
                                    numDocsImportedFromFile++;
                                break;
                            default:
                                throw new ArgumentOutOfRangeException();
                        }
                        if (Path.GetExtension(fileNames[i].ToLower()) != ".xlf")
                            this.JobInfo.LogInfo(String.Format(RentaZoResourceManager.Instance.GetString("ReferenceDocuments.ImportJob.ImportFinished"), Path.GetFileName(files[currFileIdx])));
                    }
                    catch (ApplicationException)
                    {
                        // An ApplicationException from DetermineDocType means the file is not a
                        // reference-document XLIFF. Other exceptions are logged as a general
                        // failure; in both cases the loop moves on to the next file.
                        this.JobInfo.LogWarning(String.Format(RentaZoResourceManager.Instance.GetString("ReferenceDocuments.ImportJob.NotRefDocXliff"), Path.GetFileName(files[currFileIdx])));
                    }
                    catch (Exception)
                    {
                        this.JobInfo.LogWarning(String.Format(RentaZoResourceManager.Instance.GetString("ReferenceDocuments.ImportJob.ImportFailed"), Path.GetFileName(files[currFileIdx])));
                    }
                    this.JobInfo.CurrentProgress++;
                }

                this.JobInfo.CurrentGlobalProgress++;

                // Deletion errors are swallowed so that a locked temp file does not stop the
                // remaining imports.
                if (Directory.Exists(tempFolderName))
                {
                    try
                    {
                        Directory.Delete(tempFolderName, true);
                    }
                    catch { }
                }
                // E.g. an archive with three files of which two import counts as failed. An
                // archive with no files matches 0 == 0 and counts as imported.
                if (numDocsImportedFromFile == files.Count)
                {
                    numImported++;
                    this.JobInfo.LogInfo(String.Format(RentaZoResourceManager.Instance.GetString("ReferenceDocuments.ImportJob.ImportFinished"), fileNames[i]));
                }
                else
                {
                    this.JobInfo.LogWarning(String.Format(RentaZoResourceManager.Instance.GetString("ReferenceDocuments.ImportJob.ImportFailed"), fileNames[i]));
                }
            }
			// The corpus info is refreshed once, after all files have been processed.
			corpusInfo = ClientCorpusManager.Instance.UpdateCorpusInfo(corpusInfo, false);
			Result = numImported;
		}

		/// <summary>
		/// Returns false only when opening the archive throws an IOException; errors raised while
		/// reading entries propagate to the caller.
		/// </summary>
		public static bool ExtractFile(string filePath, string tempFolderName)
		{
			ZipInputStream s;
			Stream fileStream = null;
			try
			{
				fileStream = File.OpenRead(filePath);
			}
			catch (IOException)
			{
				return false;
			}

			using (s = new ZipInputStream(fileStream))
			{
				while (true)
				{
					ZipEntry theEntry = s.GetNextEntry();
					if (theEntry == null)
						break;
					if (!theEntry.IsDirectory)
					{
						string fileName = theEntry.Name;

						string destPath = RentaZo.Utils.Zip.ZipIOHelper.CombineWithoutParentTraversal(tempFolderName, fileName);
						// Folders named in an entry's path are created before its file is written.
						Directory.CreateDirectory(Path.GetDirectoryName(destPath));
						// create file     
						Stream streamWriter = File.OpenWrite(destPath);
						// Copies in 64 KB chunks until Read returns 0, which marks the end of the
						// current entry.
						int size = 65536;
						byte[] data = new byte[size];
						while (true)
						{
							size = s.Read(data, 0, data.Length);
							if (size > 0)
							{
								streamWriter.Write(data, 0, size);
							}
							else
							{
								break;
							}
						}
						streamWriter.Close();
					}
				}
			}
			return true;
		}

		static private RefDocType DetermineDocType(string filename)
		{
			// Skips to the first element. If it is xliff, its namespace declarations are scanned
			// and the first declared value that matches decides the type; e.g.
			// xmlns:x="MQXliff-AlignmentRefDoc" gives Alignment.
			using (XmlTextReader orig = new XmlTextReader(new StreamReader(filename)))
			{
				while (!orig.EOF && orig.NodeType != XmlNodeType.Element) orig.Read();
				if (!orig.EOF && orig.LocalName == "xliff")
				{
					while (orig.MoveToNextAttribute())
					{
						// Under the XML namespaces standard, xmlns declarations are the attributes
						// in this reserved namespace.
						if (orig.NamespaceURI == "http://www.w3.org/2000/xmlns/")
						{
							if (orig.Value == "MQXliff-BiLingRefDoc")
								return RefDocType.Bilingual;
							else if (orig.Value == "MQXliff-MonoLingRefDoc")
								return RefDocType.Monolingual;
							else if (orig.Value == "MQXliff-AlignmentRefDoc")
								return RefDocType.Alignment;
						}
					}
				}
			}
			// Reached for a non-xliff root or no matching declaration; DoJob logs this exception
			// as "not a refdoc".
			throw new ApplicationException("This document is not a rentazo refdoc xliff export.");
		}
	}

}
