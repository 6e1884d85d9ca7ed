using System;
using System.Collections.Generic;
using System.Linq;

using RentaZo.Common;
using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.Project.Synchronization;
using RentaZo.Translation;
using RentaZo.TranslationEnvironment.ProjectTemplate;

namespace RentaZo.Project.TranslationDocImportExport
{
	/// <summary>
	/// The constructors and the export run of the local export controller (written from its callers:
	/// ProjectDocument, the package and delivery exporters and the derived automated/content-sync exports).
	/// </summary>
	internal partial class LocalExportController
	{
		/// <summary>
		/// Exports the documents with the project's default options (no change to unfinished documents).
		/// </summary>
		public LocalExportController(ProjectDocument projectDoc, ProjectTranslationDocumentInfo[] documents)
			: this(projectDoc, documents, projectDoc.CreateExportControllerOptions(ExportUnfinishedDocumentOptions.NoChange()))
		{
		}

		/// <summary>
		/// The project's post-export custom code (if its trigger is on) runs on each exported file.
		/// </summary>
		public LocalExportController(ProjectDocument projectDoc, ProjectTranslationDocumentInfo[] documents, ExportControllerOptions options)
			: base(documents.Select(tdi => tdi.DocumentInfo).ToArray(), projectDoc, options,
				projectDoc.AutomatedActionManager.GetCustomCodeExecutionSettingsIfEnabled(CustomCodeExecutionTriggers.AfterExport))
		{
			this.projectDoc = projectDoc;
			this.postProcessExecuter = new Lazy<IImportExportCustomActionExecService>(
				() => new ImportExportCustomActionExecuter(projectDoc, CustomCodeExecutionTriggers.AfterExport));
			// A local copy can lack the skeletons (and doc.config) of some documents until they are
			// downloaded in DoJob; the units are then prepared from the filter names and fixed up later.
			this.useConfigInformationForPrepareExportUnits = !LocalCopySkeletonFetcher.IsAnyDocumentMissingSkeleton(projectDoc, _documents);
		}

		/// <summary>
		/// Exports every prepared unit in the mode the Prepare* call chose; one result a document
		/// (a failed document does not stop the others). Units that combine files or have post-process
		/// actions are finalized after their documents.
		/// </summary>
		public override void DoJob()
		{
			if (determineExportModeNeedsSkeletons() != ExportNeedsSkeletons.NoNeed)
			{
				GetMissingSkeletonFilesIfAny();
			}

			if (exportMode == ExportModes.TableDocx && options.BilingOptions.TableDocx.ExportAllDocToSingleDocx)
			{
				ExportMultipleDocsToSingleTableDocx();
				AutoOpenDocumentAfterExport();
				return;
			}

			JobInfo.MaxGlobalProgress = exportUnits.Sum(u => u.ProgressCost);
			JobInfo.CurrentGlobalProgress = 0;

			foreach (ExportUnitBase exportUnit in exportUnits)
			{
				if (JobInfo.IsCancelled)
				{
					break;
				}

				ExportUnitBase.Document[] unitDocs = exportUnit.ContentInDesiredOrderOfExport().ToArray();
				bool unitOk = true;
				if (exportMode == ExportModes.TwoColumnRTF)
				{
					// One file for all the documents of the unit.
					try
					{
						ReadOnlyDocumentCore[] docs = GetDocumentsToExport(unitDocs.Select(d => d.DocId).ToArray()).ToArray();
						exportTwoColumnRTF(docs, exportUnit.TargetFilePath, JobInfo);
						foreach (var d in unitDocs)
						{
							exportResults.Add(ExportResult.Success(d.DocId, d.DocumentName, exportUnit.TargetFilePath));
						}
					}
					catch (Exception ex)
					{
						unitOk = false;
						foreach (var d in unitDocs)
						{
							exportResults.Add(ExportResult.Failed(d.DocId, d.DocumentName, ex));
						}
					}
					JobInfo.CurrentGlobalProgress += exportUnit.ProgressCost;
					continue;
				}

				foreach (ExportUnitBase.Document d in unitDocs)
				{
					if (JobInfo.IsCancelled)
					{
						unitOk = false;
						break;
					}
					// Documents of a combined unit go to their own (temporary) paths; single documents to the unit's file.
					string targetPath = d.ExportPath ?? exportUnit.TargetFilePath;
					try
					{
						ReadOnlyDocumentCore doc = GetDocumentsToExport(new[] { d.DocId }).Single();
						switch (exportMode)
						{
							case ExportModes.BilingualRTF:
								exportBilingualRTF(doc, targetPath, JobInfo);
								break;
							case ExportModes.XLIFF:
								exportXliff(doc, targetPath, JobInfo, projectDoc.ProjectGuid);
								break;
							case ExportModes.TableDocx:
								ExportTableDocx(new[] { doc }, targetPath, JobInfo);
								break;
							case ExportModes.PlainText:
								exportPlainText(doc, targetPath, JobInfo);
								break;
							default:
								ExportTask et = exportNormal(doc, targetPath, JobInfo, exportUnit);
								if (et.Status == ExportTask.ExportStatus.Error)
								{
									throw et.ExportError ?? new ApplicationException(d.DocumentName);
								}
								break;
						}
						exportResults.Add(ExportResult.Success(d.DocId, d.DocumentName, exportUnit.TargetFilePath));
					}
					catch (Exception ex)
					{
						unitOk = false;
						exportResults.Add(ExportResult.Failed(d.DocId, d.DocumentName, ex));
					}
					JobInfo.CurrentGlobalProgress++;
				}

				if (unitOk && exportUnit.HasFinalizationOrPostProcess)
				{
					try
					{
						exportUnit.FinalizeExport(JobInfo, getPostProcessExecuterService());
					}
					catch (Exception ex)
					{
						// The combined file was not written: every document of the unit failed.
						foreach (var d in unitDocs)
						{
							exportResults.RemoveAll(r => r.DocumentGuid == d.DocId);
							exportResults.Add(ExportResult.Failed(d.DocId, d.DocumentName, ex));
						}
					}
				}
			}

			AutoOpenDocumentAfterExport();
		}
	}
}
