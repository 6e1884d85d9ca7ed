using System;
using System.Collections.Generic;
using System.IO;
using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.ReferenceDocuments.Common;
using RentaZo.ReferenceDocuments.CorpusManager;
using RentaZo.TranslationEnvironment;

namespace RentaZo.ReferenceDocuments.Transport
{
	/// <summary>
	/// Written from its callers (no part holds it): imports exported reference documents (.mqxlz, as
	/// ExportReferenceDocsJobBase writes them) into a corpus, each file read by the XLIFF importer and added with the
	/// document adder of the corpus. Result is the number of files imported.
	/// </summary>
	public abstract class ImportReferenceDocsJobBase<TGuiContext> : JobBaseWithExecutionContext<TGuiContext>
		where TGuiContext : IGuiContext
	{
		protected CorpusInfo corpusInfo;
		protected readonly List<string> fileNames;

		protected ImportReferenceDocsJobBase(CorpusInfo corpusInfo, IList<string> fileNames)
		{
			this.corpusInfo = corpusInfo;
			this.fileNames = new List<string>(fileNames);
			Result = null;
		}

		protected abstract void updateCorpusInfo();

		protected abstract CorpusProxy getCorpus(CorpusInfo coprusInfo);

		public override void DoJob()
		{
			updateCorpusInfo();
			CorpusProxy corpus = getCorpus(corpusInfo);
			int numImported = 0;
			JobInfo.MaxGlobalProgress = fileNames.Count;
			JobInfo.HasNonGradualGlobalProgress = true;
			foreach (string fileName in fileNames)
			{
				if (JobInfo.IsCancelled)
					break;
				JobInfo.LogInfo(string.Format(RentaZoResourceManager.Instance.GetString("ReferenceDocuments.ImportJob.ImportStarted"), fileName));
				JobInfo.MaxProgress = 1;
				JobInfo.CurrentProgress = 0;
				try
				{
					RefDocType docType = ImportReferenceDocsHelper.DetermineDocType(fileName);
					using (ImportTask task = new ImportTask(null, new ImportOptions(fileName, null, null)))
					{
						new BilingualXliffImporter(task, null).ImportDocument();
						if (task.Status != ImportTask.ImportStatus.Successful)
							throw task.ImportError ?? new ApplicationException("This document is not a rentazo refdoc xliff export.");
						var rows = task.Content.RowsAsReadOnly();
						var adder = corpus.GetDocumentAdder();
						switch (docType)
						{
							case RefDocType.Bilingual:
								var biAspect = task.ImportOptions.GetAspect<BilingualRefDocXliffImportPolicy.ImportAspect>();
								ImportReferenceDocsHelper.AddBilingualRefDocInfo(adder, ImportReferenceDocsHelper.CreateBilingualRefDocInfo(corpusInfo, biAspect),
									rows, biAspect, task.PreviewStorageFolder, task.TagDefinition, task.ExternalPreviewInfo);
								break;
							case RefDocType.Monolingual:
								var monoAspect = task.ImportOptions.GetAspect<MonolingRefDocXliffImportPolicy.ImportAspect>();
								ImportReferenceDocsHelper.AddMonolingRefDocInfo(adder, ImportReferenceDocsHelper.CreateMonolingRefDocInfo(corpusInfo, monoAspect),
									rows, monoAspect, task.PreviewStorageFolder, task.TagDefinition, task.ExternalPreviewInfo);
								break;
							case RefDocType.Alignment:
								var alignAspect = task.ImportOptions.GetAspect<AlignmentRefDocXliffImportPolicy.ImportAspect>();
								ImportReferenceDocsHelper.AddAlignmentRefDocInfo(adder, ImportReferenceDocsHelper.CreateAlignmentRefDocInfo(corpusInfo, alignAspect),
									rows, alignAspect);
								break;
							case RefDocType.Binary:
								var binAspect = task.ImportOptions.GetAspect<BinaryRefDocXliffImportPolicy.ImportAspect>();
								ImportReferenceDocsHelper.AddBinaryRefDocInfo(adder, ImportReferenceDocsHelper.CreateBinaryRefDocInfo(corpusInfo, binAspect), binAspect);
								break;
							default:
								throw new ApplicationException("This is not a reference document.");
						}
					}
					numImported++;
					JobInfo.LogInfo(string.Format(RentaZoResourceManager.Instance.GetString("ReferenceDocuments.ImportJob.ImportFinished"), fileName));
				}
				catch (ApplicationException)
				{
					JobInfo.LogWarning(string.Format(RentaZoResourceManager.Instance.GetString("ReferenceDocuments.ImportJob.NotRefDocXliff"), Path.GetFileName(fileName)));
				}
				catch (Exception)
				{
					JobInfo.LogWarning(string.Format(RentaZoResourceManager.Instance.GetString("ReferenceDocuments.ImportJob.ImportFailed"), Path.GetFileName(fileName)));
				}
				JobInfo.CurrentProgress++;
				JobInfo.CurrentGlobalProgress++;
			}
			Result = numImported;
		}
	}
}
