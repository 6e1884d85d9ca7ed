using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using RentaZo.Common;
using RentaZo.Controls.Job;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.Languages;
using RentaZo.ReferenceDocuments.Common;
using RentaZo.ReferenceDocuments.CorpusManager;
using RentaZo.ReferenceDocuments.Import;
using RentaZo.TranslationEnvironment;

namespace RentaZo.ReferenceDocuments.GUI.Import
{
	/// <summary>
	/// The client's import of documents into a corpus (the corpus list's import commands): the tasks that
	/// LiveDocsImportControllerHelper.ImportFiles makes for the picked files are examined after configuration and
	/// imported by the base job; their documents go into the corpus through CorpusFunctions' corpus proxy, the
	/// reference files as binary documents, the others as monolingual or bilingual documents of their rows.
	/// </summary>
	public class LiveDocsImportController : LiveDocsImportControllerBase<IGuiContextProgressForm>
	{
		private LiveDocsImportController(CorpusInfo corpusInfo, ImportTask[] importTasks, bool createPreview)
		{
			this.corpusInfo = corpusInfo;
			this.importTasks = importTasks;
			this.createPreview = createPreview;
		}

		/// <summary>
		/// Lets the user pick files (or takes the given ones, named relative to basePath) and imports them into the
		/// corpus: reference files after the reference file dialog, documents in their detected languages, else the
		/// project's or the corpus's. Returns the job run, or null when the user picked nothing or cancelled.
		/// </summary>
		public static LiveDocsImportController ImportIntoCorpus(Form ownerForm, CorpusInfo corpusInfo, bool referenceFiles,
			string[] sourceFiles = null, string basePath = null)
		{
			ImportTask[] tasks = LiveDocsImportControllerHelper.ImportFiles(ownerForm, !referenceFiles, sourceFiles, basePath);
			if (tasks == null)
				return null;
			if (referenceFiles)
			{
				tasks = chooseReferenceFiles(ownerForm, corpusInfo, tasks);
				if (tasks == null)
					return null;
			}
			// A document is in the languages the examination detected in it (a bilingual file names them); else in the open
			// project's languages; else in the corpus's (a new corpus has none: its languages follow its documents). The target
			// side (bilingual documents, and the segmenter's key) of a document with none is its own language.
			IRentaZoProject project = MQApp.Instance?.CurrentProject;
			string source = project?.SourceLangCode ?? corpusInfo.Languages.FirstOrDefault();
			string target = project != null ? project.CurrentTargetLang?.LangCode ?? project.TargetLangCodes?.FirstOrDefault()
				: corpusInfo.Languages.Skip(1).FirstOrDefault();
			foreach (ImportTask task in tasks)
			{
				if (task.SourceLangCode == null)
					task.SourceLangCode = task.DetectedSourceLanguage ?? source;
				if (task.ImportOptions.TargetLangCodes == null || task.ImportOptions.TargetLangCodes.Count == 0)
				{
					string taskTarget = task.DetectedTargetLanguages?.FirstOrDefault(code => !string.IsNullOrEmpty(code)) ?? target ?? task.SourceLangCode;
					task.ImportOptions.SetTargetLanguages(new[] { taskTarget }, new[] { taskTarget });
				}
				// Documents get no keywords (only the reference file dialog asks for them).
				var options = task.ImportOptions.GetAspect<RentaZo.ReferenceDocuments.Import.LiveDocsImportOptions>();
				if (options.Keywords == null)
					options.Keywords = new List<string>();
			}
			var examiner = new ImportExaminerAfterConfiguration(tasks);
			if (!ClientJobExecuter.ExecuteWithProgressForm_WaitForProgressFormClose(examiner, ownerForm))
				return null;
			// A bilingual file's own languages, where only this examination finds them (XLIFF does), are the document's.
			foreach (ImportTask task in examiner.ImportTasks)
			{
				if (!string.IsNullOrEmpty(task.DetectedSourceLanguage))
					task.SourceLangCode = task.DetectedSourceLanguage;
				string detectedTarget = task.DetectedTargetLanguages?.FirstOrDefault(code => !string.IsNullOrEmpty(code));
				if (detectedTarget != null)
					task.ImportOptions.SetTargetLanguages(new[] { detectedTarget }, new[] { detectedTarget });
				// A document whose language nothing names is not imported: the job names it among its failed documents.
				if (task.SourceLangCode == null)
				{
					task.Status = ImportTask.ImportStatus.Error;
					task.ImportError = new System.InvalidOperationException(RentaZoResourceManager.Instance.GetString("RefDoc.AddFolderStructure.DocumentLanguageNotSetProblem"));
				}
			}
			var job = new LiveDocsImportController(corpusInfo, examiner.ImportTasks, !referenceFiles);
			ClientJobExecuter.ExecuteWithProgressForm_WaitForProgressFormClose(job, ownerForm);
			return job;
		}

		/// <summary>
		/// The reference file dialog (WPF), in a method of its own so that the import of documents loads no WPF:
		/// the user gives each file its language, keywords and description; null when cancelled.
		/// </summary>
		private static ImportTask[] chooseReferenceFiles(Form ownerForm, CorpusInfo corpusInfo, ImportTask[] tasks)
		{
			List<Language> languages = corpusInfo.Languages.Count > 0
				? corpusInfo.Languages.Select(code => new Language(code)).ToList()
				: Language.Languages.ToList();
			var viewModel = new CorpusImportReferenceFileDialog.CorpusImportReferenceFileDialogViewModel(tasks, languages, null);
			var view = new CorpusImportReferenceFileDialogView();
			view.SetViewModel(viewModel);
			if (ownerForm != null)
				new System.Windows.Interop.WindowInteropHelper(view).Owner = ownerForm.Handle;
			if (view.ShowDialog() != true)
				return null;
			return viewModel.GetFinalizedImportTasks().ToArray();
		}

		protected override string getUserNameForRow()
		{
			return ProjectCorpusManager.Instance.GetUserNameProvider().UserName;
		}

		protected override IDocumentAdder getDocumentAdder()
		{
			return CorpusFunctions.GetCorpus(corpusInfo).GetDocumentAdder();
		}

		/// <summary>Each row of a document is one corpus row: the documents are not segmented again.</summary>
		protected override Dictionary<string, ISegmentMatcher> prepareSegmentation(IEnumerable<string> segmentationLangCodes)
		{
			return segmentationLangCodes.Where(code => code != null).ToDictionary(code => code, code => (ISegmentMatcher)new RentaZo.DocConverterFramework.NonSegmentingSegmentationHandler());
		}
	}
}
