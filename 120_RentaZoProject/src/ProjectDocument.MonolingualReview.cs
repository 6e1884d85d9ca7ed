using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using RentaZo.ApplicationFramework;
using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.Controls;
using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.MonolingualReview;
using RentaZo.ReferenceDocuments;
using RentaZo.ReferenceDocuments.Common;
using RentaZo.TranslationEnvironment;
using Segment = RentaZo.CoreStructures.Segment;
using TranslationRow = RentaZo.CoreStructures.TranslationRow; // not 147's old grid row RentaZo.Controls.TranslationRow

namespace RentaZo.Project
{
	/// <summary>
	/// The import of a reviewed (target-only) copy of a translation document for monolingual review.
	/// Written from its caller, LocalProjectSourceFilesControl's Import Review command (no part holds it).
	/// </summary>
	public partial class ProjectDocument
	{
		/// <summary>The extension the monolingual review document type is registered under (RentaZoDocTypeManager).</summary>
		internal const string MonolingualReviewDocExtension = ".mrsession";

		/// <summary>
		/// Asks for the reviewed file, aligns it with the translation (113's MonolinugalAlignerJob, reading the file
		/// through the document's own filter configuration), stores the result as the review document of the
		/// document's session (a new session, or the earlier one whose review document it replaces) and shows it.
		/// </summary>
		public void ImportReview(Form owner, ProjectTranslationDocumentInfo ptdi)
		{
			// The review document of an open session would be replaced under its window.
			if (MainWindowManager.Instance.Documents.OfType<MonolingReviewDocument>().Any(d => d.DocumentGuid == ptdi.DocumentGuid))
			{
				MessageBoxEx.ShowFromTheThreadOfSpecifiedOwnerControl(owner,
					RentaZoResourceManager.Instance.GetString("Project.ShowMonoReview.IncludedInOtherDoc"), AppDefines.AppName);
				return;
			}

			string reviewedDocumentPath;
			using (OpenFileDialog dialog = new OpenFileDialog())
			{
				string extension = Path.GetExtension(ptdi.SourceFilePath ?? ptdi.Name);
				dialog.Filter = string.IsNullOrEmpty(extension) ? "*.*|*.*" : "*" + extension + "|*" + extension + "|*.*|*.*";
				dialog.Multiselect = false;
				if (dialog.ShowDialog(owner) != DialogResult.OK)
					return;
				reviewedDocumentPath = dialog.FileName;
			}

			MonolinugalAlignerJob alignerJob = new MonolinugalAlignerJob(ptdi.DocumentGuid, ptdi.Name, importReviewedDocument, reviewedDocumentPath, ptdi);
			List<AlignmentDocumentRow> rows = MonolingReviewDocument.DoAlignmentForMonolingualReview(alignerJob, owner);
			// Cancelled, or the import failed (the job's log says why).
			if (rows == null)
				return;

			ensureMonolingualReviewCorpus();
			MRSessionInfo session = MonoLingReviewSessionsManager[ptdi.DocumentGuid];
			bool newSession = session == null;
			if (newSession)
				session = new MRSessionInfo { DocumentGuid = ptdi.DocumentGuid, DocumentName = ptdi.Name, DocumentTargetLang = ptdi.TargetLangCode };

			MonolingReviewDocument reviewDocument = new MonolingReviewDocument();
			MRDocumentEnvironment environment = new MRDocumentEnvironment(session, MonoLingReviewCorpusManager, ProjectDirectory, new MonoLingReviewAppService(this));
			if (!reviewDocument.OnNewDocument(environment, rows))
				return;
			if (newSession)
				MonoLingReviewSessionsManager.RegisterNew(session);
			MainWindowManager.Instance.OnShowDocument(reviewDocument, true);
			DocumentControl?.UpdateCommandUIPublic();
		}

		/// <summary>
		/// Shows the review document of a session: its open window, else opens it from the project's review corpus.
		/// </summary>
		internal void ShowMonolingualReviewSession(MRSessionInfo session)
		{
			Document open = MainWindowManager.Instance.Documents.OfType<MonolingReviewDocument>().FirstOrDefault(d => d.DocumentGuid == session.DocumentGuid);
			if (open == null)
			{
				MRDocumentEnvironment environment = new MRDocumentEnvironment(session, MonoLingReviewCorpusManager, ProjectDirectory, new MonoLingReviewAppService(this));
				open = MainWindowManager.Instance.OnOpenDocument(MonolingualReviewDocExtension, new MRDocumentOpenParam(environment));
				if (open == null)
					return;
			}
			MainWindowManager.Instance.OnShowDocument(open, true);
		}

		/// <summary>
		/// Makes the project's review corpus (in the project folder, where MonolingualReviewSessionsManager expects it)
		/// the first time a review is imported.
		/// </summary>
		private void ensureMonolingualReviewCorpus()
		{
			if (MonoLingReviewSessionsManager.ReviewDocCorpusInfo != null)
				return;
			CorpusInfo corpusInfo = new CorpusInfo
			{
				Name = MonolingualReviewSessionsManager.DataDirName,
				FullPath = Path.Combine(ProjectDirectory, MonolingualReviewSessionsManager.DataDirName),
				EnableIndexing = false
			};
			Corpus corpus = Corpus.Create(new CorpusCreateInfo(corpusInfo));
			corpusInfo.Guid = corpus.Guid;
			corpus.TryDisposeDirect();
			corpusInfo.DataVersion = 3;
			MonoLingReviewSessionsManager.ReviewDocCorpusInfo = corpusInfo;
			MonoLingReviewSessionsManager.SaveProjectMRInfo();
			MonoLingReviewCorpusManager.Initialize(corpusInfo);
		}

		/// <summary>
		/// The ImportMonolingReviewDelegate of ImportReview: the translation's rows (one unit a row, its target
		/// segmented) and the reviewed file's paragraphs (read through the document's filter configuration, one unit a
		/// paragraph, segmented), both by the project's segmentation rules of the target language.
		/// </summary>
		private MRImportResult importReviewedDocument(object selectedDocCarrierObject, string reviewedDocumentPath, JobInfo jobInfo)
		{
			ProjectTranslationDocumentInfo ptdi = (ProjectTranslationDocumentInfo)selectedDocCarrierObject;
			string targetLangCode = ptdi.TargetLangCode;
			var environment = new RentaZo.TranslationEnvironment.TranslationEnvironment(new LanguagePair(SourceLangCode, targetLangCode), false);
			environment.PrepareSegmentationHandlerForSourceAndTarget(SegmentationRuleResources);
			ISegmentMatcher segmenter = (ISegmentMatcher)environment.SegmentationHandler;

			MRImportResult result = new MRImportResult();
			using (TranslationDocumentScope scope = new TranslationDocumentScope(ptdi, this, skipSetupMT: true))
			{
				foreach (var row in scope.Document.Accessor.Rows)
				{
					result.SegmentedSourceUnits.Add(new MRImportedUnit
					{
						SrcRowInfo = new SourceRowInfo(row.RowID, row.Source),
						Rows = segmentUnit(segmenter, row.Target.GetFinalSegmentMarkup(), row.Meta.StartingWhitespaces, row.Meta.EndingWhitespaces)
					});
				}
			}

			string storageDir = ptdi.DocumentInfo.GetDocumentStorageDirectoryPath(ProjectDirectory);
			DocumentConverterConfigurationBase config = DocumentConverterConfigurationBase.ReadConfigFile(storageDir, ptdi.DocumentInfo.StaticInfo.FilterName, DocumentConverterFactory.CreateConverterPool());
			// The reviewed text is in the target language: it is read as the source of a one-language import,
			// without segmentation, so each row is a paragraph of the file.
			using (ImportTask task = new ImportTask(targetLangCode, new ImportOptions(reviewedDocumentPath, targetLangCode) { ImportConfig = config }))
			{
				var segmenters = new Dictionary<string, ISegmentMatcher> { { targetLangCode, new NonSegmentingSegmentationHandler() } };
				new ImportWorker(segmenters, task).DoImport(jobInfo, false);
				if (task.Status != ImportTask.ImportStatus.Successful)
					throw new ApplicationException(task.ImportError?.Message ?? reviewedDocumentPath, task.ImportError);
				result.TagDef = task.TagDefinition;
				foreach (ImportResultRow row in task.Content.Rows)
				{
					RowMeta meta = row.TranslationRow.Meta;
					result.SegmentedTargetUnits.Add(new MRImportedUnit { Rows = segmentUnit(segmenter, row.TranslationRow.Source, meta.StartingWhitespaces, meta.EndingWhitespaces) });
				}
			}
			return result;
		}

		/// <summary>
		/// Splits a unit's text into rows by the target language's rules: the whitespace at each split goes to the rows
		/// around it, a structural tag ending a row is dropped from it and flagged (as 148's paragraph segmentation does).
		/// </summary>
		private static List<MRImportedRow> segmentUnit(ISegmentMatcher segmenter, Segment segment, FormattedString startingWS, FormattedString endingWS)
		{
			List<MRImportedRow> rows = new List<MRImportedRow>();
			List<CharIndex> splitPositions = ImportWorker.GetSegmentationPositions(segmenter, segment, false);
			MRImportedRow current = new MRImportedRow { StartingWS = startingWS };
			Segment rest = segment;
			while (splitPositions.Count > 0)
			{
				SegmentSplitResult split = rest.SplitSegment(splitPositions[0], false);
				current.Segment = split.Part1;
				current.EndingWS = split.EndingWS1;
				current.EndingWithSegmentPart = split.LastCharIsStructTag;
				rows.Add(current);
				current = new MRImportedRow { StartingWS = split.StartingWS2 };
				rest = split.Part2;
				SplitSegmentHelper.AdjustSplitPositionsForSecondPart(splitPositions, split);
			}
			current.Segment = rest;
			current.EndingWS = endingWS;
			rows.Add(current);
			return rows;
		}
	}
}
