/*
 * Imports files downloaded from Language Terminal into a server project as new documents. The
 * constructor takes each file's path as a source file. Prepare then drops unusable names, builds
 * one import task per remaining file and runs an examiner sub-job. When the examiner asks for
 * configuration, it lets the user adjust options in a dialog, then re-examines the result and
 * readies segmentation rules for every target language. At any step that fails, Prepare logs a
 * warning on the embedding job and returns false, and the controller runs this job only after it
 * returns true.
 */
using RentaZo.Common;
using RentaZo.Common.ResFx;
using RentaZo.Controls.ResFx;
using RentaZo.Project.TranslationDocImportExport;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Bridarix.Utils.Delegates;
using RentaZo.Application;
using RentaZo.DocConverterFramework;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.Project.ImportExport;
using RentaZo.Project.ServerProject;
using RentaZo.TranslationEnvironment;
using Bridarix.Utils;
using RentaZo.Controls.Job;
using RentaZo.Common.Job;
using System.Windows.Forms;

namespace RentaZo.Project.LogicAndData.LanguageTerminal
{
	internal class LTServerDocumentImportJob : ServerImportController.InClient
	{
		private List<DownloadedLTDocument> downloadedFiles;

		/// <summary>
		/// files must not be null; its paths become SourceFiles, which checkFilenames may later
		/// narrow.
		/// </summary>
		public LTServerDocumentImportJob(ServerProjectDocument serverProjectDocument, List<DownloadedLTDocument> files)
			: base(serverProjectDocument)
		{
			this.downloadedFiles = files;
			this.SourceFiles = files.Select(f => f.Path).ToArray();
		}

		internal bool Prepare(LTServerImportController embeddingJob)
		{
			checkFilenames(embeddingJob);
			// Every name was rejected, so there is nothing left to import.
			if (this.SourceFiles.Length == 0)
			{
				return false;
			}
			// Builds one task per downloaded file that checkFilenames kept in SourceFiles.
			this.importTasks = downloadedFiles.Where(f => this.SourceFiles.Contains(f.Path)).Select(sourceFile => {
				string sourceLangCode = this.projectDocument.SourceLangCode;
				// The relative path is taken against the file's own folder, and the mapping's keys
				// are passed both here and to the translation options below.
				ImportOptions importOptions = new ImportOptions(sourceFile.Path, Bridarix.Utils.IOHelper.GetRelativePath(sourceFile.Path, Path.GetDirectoryName(sourceFile.Path) + "\\"),
					sourceFile.LanguageIdMapping.Keys, null)
				{
					CreatePreview = true,
					DocumentName = Path.GetFileName(sourceFile.Path)
				};
				return new ImportTask(sourceLangCode, importOptions, new object[]
					{
						new TranslationDocImportOptions(null, sourceFile.LanguageIdMapping.Keys.ToList())
						{
							ImportAction = TranslationDocImportOptions.ImportActions.ImportAsNew
						}
					});
			}).ToArray();
			// The examiner compares the new tasks with documents already in the project, and the
			// embedding job waits for it to finish.
			var importExaminer = new LocalProjectImportExaminer(this.importTasks, listDocumentsInProject(), this.targetLangCodes, this.currentTargetLangIfAny, this.getDocumentMatchForEmbeddedReimport, TemplateFilterConfigHelper);
			ClientJobExecuterForEmbedded.RegisterClientJobAndWaitForFinish(embeddingJob, importExaminer);
			if (!importExaminer.JobInfo.IsFinishedsuccessfully)
			{
				if (!importExaminer.JobInfo.IsCancelled)
				{
					embeddingJob.JobInfo.LogWarning(RentaZoResourceManager.Instance.GetString("LanguageTerminal.Import.ExaminationError"));
				}
				return false;
			}
			// Picks each task's recommended action before deciding whether the dialog is needed.
			importExaminer.AutoChooseRecommendedAction(RestrictedToUpdate);
			if (importExaminer.RequiresConfiguration)
			{
				bool success = true;
				// Invoke runs the dialog on the main window's thread and returns only after it
				// closes, so success is set before it is read below.
				RentaZoApp.Instance.MainWindow.Invoke(new SimpleDelegate(() =>
				{
					using (var form = new DocImportOptionsForm
					{
						ServerUrl = projectDocument.ServerURLForServerProject,
						RecordVersionHistory = this.recordVersionHistory,
						CreatePreview = this.createPreview,
						ImportEmbeddedObjects = this.importEmbeddedObjects,
						ImportEmbeddedImages = this.importEmbeddedImages,
						ImportTasks = importExaminer.ImportTasks
					})
					{
						if (form.ShowDialog(RentaZoApp.Instance.MainWindow) != DialogResult.OK)
						{
							embeddingJob.JobInfo.LogWarning(RentaZoResourceManager.Instance.GetString("LanguageTerminal.Import.ImportCancelled"));
							success = false;
						}
						// An empty task list also aborts the import, even after OK.
						if (form.ImportTasks.Count() == 0)
						{
							success = false;
						}
						// The form's tasks and options are copied back even when the dialog was
						// not confirmed; Prepare still returns false in that case.
						this.importTasks = form.ImportTasks.ToArray();
						this.createPreview = form.CreatePreview;
						this.importEmbeddedObjects = form.ImportEmbeddedObjects;
						this.importEmbeddedImages = form.ImportEmbeddedImages;
						this.recordVersionHistory = form.RecordVersionHistory;
						foreach (ImportTask importTask in this.importTasks)
						{
							// Preview is kept for every action except a translatable-only import; embedded objects
							// and images only for a full Import.
							importTask.ImportOptions.CreatePreview = (this.createPreview && importTask.GetTranslationDocAspect().ImportAction != TranslationDocImportOptions.ImportActions.STANDALONE_TRANSLATABLE);
							importTask.ImportOptions.ImportEmbeddedObjects = (this.importEmbeddedObjects && importTask.GetTranslationDocAspect().ImportAction == TranslationDocImportOptions.ImportActions.ImportAsNew);
							importTask.ImportOptions.ImportEmbeddedImages = (this.importEmbeddedImages && importTask.GetTranslationDocAspect().ImportAction == TranslationDocImportOptions.ImportActions.ImportAsNew);
						}
					}

				}));
				if (!success)
				{
					return false;
				}
			}
			else
			{
				this.importTasks = importExaminer.ImportTasks;
			}
			// A second examiner checks the tasks as configured, whether they came from the dialog
			// or straight from the first examiner.
			ProjectImportExaminerAfterConfiguration after = new ProjectImportExaminerAfterConfiguration(this.importTasks);
			ClientJobExecuterForEmbedded.RegisterClientJobAndWaitForFinish(embeddingJob, after);
			if (!after.JobInfo.IsFinishedsuccessfully)
			{
				if (!after.JobInfo.IsCancelled)
				{
					embeddingJob.JobInfo.LogWarning(RentaZoResourceManager.Instance.GetString("LanguageTerminal.Import.ExaminationErrorAfterConfiguration"));
				}
				return false;
			}
			this.importTasks = after.ImportTasks;

			// Only segmentation rule resources not on the local computer are refreshed from their
			// remote source before use.
			IEnumerable<ResourceRef> enumerable = this.projectDocument.SegmentationRuleResources.EasyIterator().Where((ResourceRef rr) => {
					return !Defines.IsMyComputerUrl(rr.Url);
				});
			RemoteResourceUpdater.UpdateResourcesSync(enumerable.ToList<ResourceRef>(), "SegRules", false, false);
			// Target languages are merged across tasks, e.g. tasks for {de, fr} and {fr} give {de,
			// fr}.
			IEnumerable<string> targetLangCodes = this.importTasks.SelectMany((ImportTask i) => i.ImportOptions.TargetLangCodes).Distinct<string>();
			if (!prepareSegmentation(targetLangCodes))
			{
				embeddingJob.JobInfo.LogWarning(RentaZoResourceManager.Instance.GetString("LanguageTerminal.Import.FailedToPrepareSegmentationRules"));
				return false;
			}
			return true;
		}

		/// <summary>
		/// Returns the folder part of a path, e.g. C:\docs\a.xlf gives C:\docs.
		/// </summary>
		protected string GetBasePath(string originalPath)
		{
			return Path.GetDirectoryName(originalPath);
		}

		private void checkFilenames(LTServerImportController embeddingJob)
		{
			// A name such as .xliff has an empty name without extension. Such files are listed in
			// one warning, one per line, and removed, while the others keep their order.
			if (this.SourceFiles.Any((string sf) => {
					return Path.GetFileNameWithoutExtension(sf) == "";
				}))
			{
				string format = RentaZoResourceManager.Instance.GetString("LanguageTerminal.Import.InvalidFileNames");
				string invalidFileNames = string.Join(Environment.NewLine, (from sf in SourceFiles
																   where Path.GetFileNameWithoutExtension(sf) == string.Empty 
																   select sf).ToArray());
				embeddingJob.JobInfo.LogWarning(string.Format(format, invalidFileNames));
				SourceFiles = (from sf in SourceFiles
							   where Path.GetFileNameWithoutExtension(sf) != string.Empty
							   select sf).ToArray();
			}
		}
	}
}
