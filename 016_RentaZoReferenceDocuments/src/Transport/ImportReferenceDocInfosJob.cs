/*
 * Imports each given file as a reference document and collects the ones that succeed for the
 * caller. DoJob classifies every file by type, runs it through a bilingual XLIFF importer, and on
 * success builds a type-specific reference document info from the matching import aspect, wrapping
 * it with the task and file name. Failures are caught per file and logged as warnings so the loop
 * goes on to the next file, and progress advances once per file. CreateEndExecuteImporter builds
 * the job, runs it under a progress form and returns it so the list can be read from Result.
 */
namespace RentaZo.ReferenceDocuments.Transport
{
	using System;
	using System.Collections.Generic;
	using System.Text;
	using RentaZo.Common.Job;
	using System.Windows.Forms;
	using RentaZo.Common;
	using RentaZo.ReferenceDocuments.Common;
	using RentaZo.Controls.Job;
	using RentaZo.DocConverterFramework;
	using RentaZo.DocConverterFramework.Sdk;
	using RentaZo.TranslationEnvironment;
	using System.IO;

	/// <summary>
	/// Job whose Result is the list of wrapped reference document infos built from the files that
	/// imported successfully.
	/// </summary>
	public class ImportReferenceDocInfosJob : JobBaseWithExecutionContext<IGuiContextOwnerForm>
	{
		/// <summary>
		/// Per-file outcome record; when Success is false, ErrorMessage holds either a resource
		/// text or the exception message.
		/// </summary>
		public class ImportResult
		{
			public bool Success;
			public string ErrorMessage;
		}

		public List<string> fileNames;
		public CorpusInfo corpusInfo;
		/// <summary>
		/// Filled by DoJob in the same order as fileNames, with failed files left out.
		/// </summary>
		public List<RefDocInfoWrapper> refDocInfos;

		public ImportReferenceDocInfosJob(CorpusInfo corpusInfo, List<string> fileNames)
		{
			this.corpusInfo = corpusInfo;
			this.fileNames = fileNames;
			refDocInfos = new List<RefDocInfoWrapper>();
		}

		public override void DoJob()
		{
			int importCount = 0;
			
			// Global progress counts files at one step each, while per-file progress is reset to a
			// single step on every pass.
			JobInfo.MaxGlobalProgress = fileNames.Count;
			JobInfo.HasNonGradualGlobalProgress = true;

			List<ImportResult> results = new List<ImportResult>();

			for (int i = 0; i < fileNames.Count; ++i)
			{
				this.JobInfo.LogInfo(string.Format(RentaZoResourceManager.Instance.GetString("ReferenceDocuments.PreprocessJob.PreprocessStarted"), fileNames[i]));
				JobInfo.MaxProgress = 1;
				JobInfo.CurrentProgress = 0;
				try
				{
					RefDocType docType = ImportReferenceDocsHelper.DetermineDocType(fileNames[i]);
					// Relies on enum order: only values from Bilingual through Binary pass, and
					// anything else is sent to the ApplicationException handler below.
					if (docType < RefDocType.Bilingual || docType > RefDocType.Binary)
					{
						throw new ApplicationException("This is not a reference dou");
					}
					ImportOptions a = new ImportOptions(fileNames[i], null);
					ImportTask task = new ImportTask(null, a);
					BilingualXliffImporter importer = new BilingualXliffImporter(task, null);
					importer.ImportDocument();
					this.JobInfo.LogInfo(string.Format(RentaZoResourceManager.Instance.GetString("ReferenceDocuments.PreprocessJob.PreprocessFinished"), fileNames[i]));
					// On success, the aspect read from the task's options is chosen by the
					// detected type; for example, a Monolingual file reads
					// MonolingRefDocXliffImportPolicy.ImportAspect and goes to
					// CreateMonolingRefDocInfo.
					if (task.Status == ImportTask.ImportStatus.Successful)
					{
						++importCount;
						RefDocInfoWrapper refDocInfoWrapper = new RefDocInfoWrapper();
						refDocInfoWrapper.ImportTask = task;
						switch (docType)
						{
							case RefDocType.Bilingual:
								refDocInfoWrapper.RefDocInfo = ImportReferenceDocsHelper.CreateBilingualRefDocInfo(this.corpusInfo, task.ImportOptions.GetAspect<BilingualRefDocXliffImportPolicy.ImportAspect>());
								break;
							case RefDocType.Monolingual:
								refDocInfoWrapper.RefDocInfo = ImportReferenceDocsHelper.CreateMonolingRefDocInfo(this.corpusInfo, task.ImportOptions.GetAspect<MonolingRefDocXliffImportPolicy.ImportAspect>());
								break;
							case RefDocType.Alignment:
								refDocInfoWrapper.RefDocInfo = ImportReferenceDocsHelper.CreateAlignmentRefDocInfo(this.corpusInfo, task.ImportOptions.GetAspect<AlignmentRefDocXliffImportPolicy.ImportAspect>());
								break;
							case RefDocType.Binary:
								refDocInfoWrapper.RefDocInfo = ImportReferenceDocsHelper.CreateBinaryRefDocInfo(this.corpusInfo, task.ImportOptions.GetAspect<BinaryRefDocXliffImportPolicy.ImportAspect>());
								break;
							default:
								throw new ApplicationException("This is not a reference document.");
						}
						refDocInfoWrapper.FileName = fileNames[i];
						refDocInfos.Add(refDocInfoWrapper);
						results.Add(new ImportResult() { Success = true });
					}
					else
					{
						// An unsuccessful task with no ImportError adds no result and logs
						// nothing; otherwise its error is rethrown so one of the handlers below
						// records it.
						if (task.ImportError != null)
						{
							throw task.ImportError;
						}
					}
				}
				catch (ApplicationException)
				{
					// Any ApplicationException, including the type check above, is reported as a
					// file that is not a reference document XLIFF rather than by its own message.
					results.Add(new ImportResult() { Success = false, ErrorMessage = RentaZoResourceManager.Instance.GetString("ReferenceDocuments.ImportJob.NotRefDocXliff") });
					JobInfo.LogWarning(string.Format(RentaZoResourceManager.Instance.GetString("ReferenceDocuments.ImportJob.NotRefDocXliff"), Path.GetFileName(fileNames[i])), ProgressLogColor.Warning);
                }
				catch (Exception ex)
				{
					// Other exceptions keep their own message in the result, while the log line
					// shows only the file name.
					results.Add(new ImportResult() { Success = false, ErrorMessage = ex.Message });
					JobInfo.LogWarning(string.Format(RentaZoResourceManager.Instance.GetString("ReferenceDocuments.PreprocessJob.PreprocessFailed"), Path.GetFileName(fileNames[i])), ProgressLogColor.Warning);
				}

				// Runs for every file whatever the outcome, so global progress ends at
				// fileNames.Count.
				++JobInfo.CurrentProgress;
				++JobInfo.CurrentGlobalProgress;
			}

			// An empty input list and a list with no successful import get different warnings; in
			// both cases Result is an empty list.
			if (fileNames.Count == 0)
			{
				string errMessage = RentaZoResourceManager.Instance.GetString("ReferenceDocuments.PreprocessJob.NoRefDocFound");
				results.Add(new ImportResult() { Success = false, ErrorMessage = errMessage });
				JobInfo.LogWarning(errMessage, ProgressLogColor.Warning);
			}
			else
				if (refDocInfos.Count == 0)
				{
					string errMessage = RentaZoResourceManager.Instance.GetString("ReferenceDocuments.PreprocessJob.NoValidRefDocFound");
					results.Add(new ImportResult() { Success = false, ErrorMessage = errMessage });
					JobInfo.LogWarning(errMessage, ProgressLogColor.Warning);
				}
				
			// Result is the same list instance as the public refDocInfos field.
			this.Result = refDocInfos;
		}

		/// <summary>
		/// Creates the job and runs it under a progress form owned by ownerForm; the caller reads
		/// the imported infos from the returned job's Result.
		/// </summary>
		public static JobBase CreateEndExecuteImporter(Form ownerForm, CorpusInfo corpusInfo, List<string> fileNames)
		{
			ImportReferenceDocInfosJob importJob = new ImportReferenceDocInfosJob(corpusInfo, fileNames);

			ClientJobExecuter.ExecuteWithProgressForm<IGuiContextOwnerForm>(
				importJob,
				ownerForm,
				false,
				false
			);

			return importJob;
		}
	}
}
