/*
 * Runs batch jobs on bilingual XLIFF files: post-processing, analysis to CSV, pre-translation,
 * status reports, and confirm-and-update against a translation memory. Each job has a typed public
 * method and a scripting entry point that turns object arrays into string arrays and wraps the
 * call in Helper.ExecRetValWrap to produce a RetVal. The typed methods that load several files
 * validate arguments first, then import documents through DocumentService and require all of them
 * to share one source and one target language. They then verify and open the TMs through
 * TMHandler, run a controller's DoJob, and write results. Documents, TM handler and controller sit
 * in nested using blocks, so they are disposed in reverse order once output is written.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using RentaZo.CoreStructures;
using RentaZo.Common.Job;
using RentaZo.TranslationMemory.Common;
using RentaZo.TranslationMemory;
using RentaZo.TranslationEnvironment;
using RentaZo.TranslationEnvironment.Common;
using System.IO;
using System.Diagnostics.CodeAnalysis;

namespace RentaZo.ClientService.Implementation
{
	internal class ProcessingService : IProcessingServiceScripting, IProcessingService
	{
		#region IProcessingServiceScripting Members

		/// <summary>
		/// Scripting PostProcess passes its arguments straight through, since they are already
		/// strings and bools.
		/// </summary>
		RetVal IProcessingServiceScripting.PostProcess(string sourceFileName, string targetFileFullPath, bool copyEmptyRows, bool copyUnfinishedRows, bool fixTagErrors)
		{
			return Helper.ExecRetValWrap(() => this.PostProcess(sourceFileName, targetFileFullPath, copyEmptyRows, copyUnfinishedRows, fixTagErrors));
		}

		RetVal IProcessingServiceScripting.Analyze(object[] sourceFileNames, string csvFileName, object[] tmFolders, string tmSettings, AnalysisOptions options)
		{
			// The array conversions run inside the lambda, so a bad element type or null array is
			// reported through the RetVal wrapper rather than escaping as an exception.
			return Helper.ExecRetValWrap(() => this.Analyze(
				Helper.ConvertArrayToType<string>(sourceFileNames, "sourceFileNames"),
				csvFileName,
				Helper.ConvertArrayToType<string>(tmFolders, "tmFolders"),
				tmSettings,
				options
			));
		}

		RetVal IProcessingServiceScripting.PreTranslate(object[] sourceFileNames, object[] targetFileNames, object[] tmFolders, string tmSettings, PreTranslateOptions options)
		{
			return Helper.ExecRetValWrap(() => this.PreTranslate(
				Helper.ConvertArrayToType<string>(sourceFileNames, "sourceFileNames"),
				Helper.ConvertArrayToType<string>(targetFileNames, "targetFileNames"),
				Helper.ConvertArrayToType<string>(tmFolders, "tmFolders"),
				tmSettings,
				options
			));
		}

		RetVal IProcessingServiceScripting.GetStatusReport(object[] sourceFileNames)
		{
			return Helper.ExecRetValWrap(() => this.GetStatusReport(
				Helper.ConvertArrayToType<string>(sourceFileNames, "sourceFileNames")
			));
		}

		RetVal IProcessingServiceScripting.ConfirmAndUpdate(object[] sourceFileNames, object[] targetFileNames, string tmFolder, ConfirmAndUpdateOptions options)
		{
			return Helper.ExecRetValWrap(() => this.ConfirmAndUpdate(
				Helper.ConvertArrayToType<string>(sourceFileNames, "sourceFileNames"),
				Helper.ConvertArrayToType<string>(targetFileNames, "targetFileNames", true),
				tmFolder,
				options
			));
		}

		#endregion

		#region IProcessingService Members

		public void PostProcess(
			string sourceFileName,
			string targetFileFullPath,
			bool copyEmptyRows,
			bool copyUnfinishedRows,
			bool fixTagErrors
		)
		{
			// An empty string is rejected with ArgumentNullException, the same as null.
			if (string.IsNullOrEmpty(sourceFileName))
				throw new ArgumentNullException("sourceFileName");
			if (string.IsNullOrEmpty(targetFileFullPath))
				throw new ArgumentNullException("targetFileFullPath");

			// Export runs inside the using block because the document must still be alive when it
			// is written; it is disposed only after the target file is produced.
			using (TranslationDocument doc = DocumentService.ImportMqXliff(sourceFileName))
			{
				doc.PostProcess(copyEmptyRows, copyUnfinishedRows, fixTagErrors);
				DocumentService.ExportToMqXliff(doc, targetFileFullPath);
			}
		}

		public void Analyze(
			string[] sourceFileNames, 
			string csvFileName, 
			string[] tmFolders,
			string tmSettings,
			AnalysisOptions options)
		{
			if (sourceFileNames == null)
				throw new ArgumentNullException("sourceFileNames");
			if (sourceFileNames.Length == 0)
				throw new ArgumentException("No xliff files specified.");
			if (options == null)
				throw new ArgumentNullException("options");
			// Zero weights are allowed; only negative values are rejected.
			if (options.TagCharacterWeight < 0)
				throw new ArgumentException("TagCharacterWeight cannot be negative");
			if (options.TagWordWeight < 0)
				throw new ArgumentException("TagWordWeight cannot be negative");
			if (string.IsNullOrEmpty(csvFileName))
				throw new ArgumentNullException("csvFileName");

			// TMs are optional for analysis; when given, they are verified before any XLIFF is
			// imported, so a bad folder fails before files are loaded.
			if (tmFolders != null && tmFolders.Length > 0)
				TMHandler.VerifyTMsValid(tmFolders);

			using (TranslationDocumentList docs = DocumentService.ImportMqXliffs(sourceFileNames))
			using (TMHandler tmHandler = new TMHandler())
			{
				// Every document is compared with the first one; for example, files with en/de and
				// en/fr pass this source check but fail the target check below.
				if (!docs.All(doc => doc.SourceLangCode == docs.First().SourceLangCode))
					throw new InvalidOperationException("The documents specified have different source languages.");
				if (!docs.All(doc => doc.DocumentInfo.TargetLangCode == docs.First().DocumentInfo.TargetLangCode))
					throw new InvalidOperationException("The documents specified have different target languages.");
				if (tmFolders != null && tmFolders.Length > 0)
					TMHandler.VerifyLangs(
						docs.First().SourceLangCode,
						docs.First().DocumentInfo.TargetLangCode,
						true,
						tmFolders
					);

				// With no TM folders the handler is created but never opened, and the controller
				// still receives it.
				if (tmFolders != null && tmFolders.Length > 0)
					tmHandler.Open(tmFolders, tmSettings);

				using (PreTranslateAndStatisticsController analysisJob = new PreTranslateAndStatisticsController(docs.Documents.ToArray(), tmHandler, options))
				{
					// DoJob must run before GetStatisticsResultAsCSV, and the CSV is read while
					// the controller is still undisposed.
					analysisJob.DoJob();
					// The CSV file is overwritten, not appended to, and written as UTF-8.
					using (StreamWriter sw = new StreamWriter(csvFileName, false, Encoding.UTF8))
						sw.Write(analysisJob.GetStatisticsResultAsCSV());
				}
			}
		}

		public void PreTranslate(
			string[] sourceFileNames,
			string[] targetFileNames,
			string[] tmFolders,
			string tmSettings,
			PreTranslateOptions options
		)
		{
			if (sourceFileNames == null)
				throw new ArgumentNullException("sourceFileNames");
			if (sourceFileNames.Length == 0)
				throw new ArgumentException("No xliff files specified.");
			if (targetFileNames == null)
				throw new ArgumentNullException("targetXliffFilesFullPath");
			if (sourceFileNames.Length != targetFileNames.Length)
				throw new ArgumentException("targetXliffFilesFullPath does not contain the same number of elements as sourceXliffFilesFullPath.");

			if (options == null)
				throw new ArgumentNullException("options");

			// Both bounds are inclusive: 50 and 101 pass, while 49 and 102 throw.
			if (options.MatchThreshold < 50 || options.MatchThreshold > 101)
				throw new ArgumentException("PreTranslateOptions.MatchThreshold must be between 50 and 101 inclusive.");
			if (tmFolders == null)
				throw new ArgumentNullException("No Translation Memories specified.");
			if (tmFolders.Length == 0)
				throw new ArgumentException("No Translation Memories specified.");

			// ConfirmLockCondition must be 0 to 6; when it is 0, ConfirmLockResult is not checked
			// at all.
			if (0 > options.ConfirmLockCondition || options.ConfirmLockCondition > 6)
				throw new ArgumentException("PreTranslateOptions.ConfirmLockCondition value is not valid.");
			if (options.ConfirmLockCondition != 0)
			{
				// Both checks feed one flag so either failure yields the same exception message.
				bool verificationProblem=false;
                if (options.ConfirmLockResult < 0 || options.ConfirmLockResult > 9)
					verificationProblem = true;
				// Values with both the 2 and 4 bits set are rejected: 6 and 7 fail because 6 & 6
				// and 7 & 6 equal 6, while 5 and 9 pass. Together with the range check, this
				// leaves 0 to 5, 8 and 9 as valid.
				if ((options.ConfirmLockResult & 6) == 6)
					verificationProblem = true;
				if (verificationProblem)
					throw new ArgumentException("PreTranslateOptions.ConfirmLockResult value is not valid.");
			}

			// Unlike Analyze, at least one TM is required here, so the folders are always verified
			// and opened.
			TMHandler.VerifyTMsValid(tmFolders);

			using (TranslationDocumentList docs = DocumentService.ImportMqXliffs(sourceFileNames, targetFileNames))
			using (TMHandler tmHandler = new TMHandler())
			{
				if (!docs.All(doc => doc.SourceLangCode == docs.First().SourceLangCode))
					throw new InvalidOperationException("The documents specified have different source languages.");
				if (!docs.All(doc => doc.DocumentInfo.TargetLangCode == docs.First().DocumentInfo.TargetLangCode))
					throw new InvalidOperationException("The documents specified have different target languages.");

				TMHandler.VerifyLangs(
					docs.First().SourceLangCode,
					docs.First().DocumentInfo.TargetLangCode,
					true,
					tmFolders
				);

				tmHandler.Open(tmFolders, tmSettings);

                // The controller is disposed right after DoJob, before the documents are exported,
                // because export needs only the documents.
                using (PreTranslateAndStatisticsController preTransJob = new PreTranslateAndStatisticsController(docs.Documents.ToArray(), tmHandler, options))
					preTransJob.DoJob();

				// Each document is written to its own ExportPath, not to a path taken directly
				// from targetFileNames in this method.
				foreach (TranslationDocument doc in docs)
					DocumentService.ExportToMqXliff(doc, doc.ExportPath);
			}
		}

		public DocumentStatusReport[] GetStatusReport(string[] sourceXliffFilesFullPath)
		{
			if (sourceXliffFilesFullPath == null)
				throw new ArgumentNullException("sourceXliffFilesFullPath");
			if (sourceXliffFilesFullPath.Length == 0)
				throw new ArgumentException("No xliff files specified.");

			// Reports are collected into a list while the documents are open and returned as an
			// array after they are disposed.
			List<DocumentStatusReport> res = new List<DocumentStatusReport>();
			using (TranslationDocumentList docs = DocumentService.ImportMqXliffs(sourceXliffFilesFullPath))
			{
				foreach (TranslationDocument doc in docs)
					res.Add(new DocumentStatusReport()
					{
						BilingualFileName = doc.SourceXliff,
						SegmentsConfirmed = doc.DocumentInfo.SegmentStatistics.SegmentsConfirmed,
						SegmentsProofread = doc.DocumentInfo.SegmentStatistics.SegmentsProofread,
						SegmentsAll = doc.DocumentInfo.SegmentStatistics.SegmentsAll,
						SegmentsNotStarted = doc.DocumentInfo.SegmentStatistics.SegmentsEmpty,
						SegmentsPreTranslated = doc.DocumentInfo.SegmentStatistics.SegmentsPreTranslated,
						SegmentsFragmentAssembled = doc.DocumentInfo.SegmentStatistics.SegmentsFragmentAssembled,
						SegmentsEdited = doc.DocumentInfo.SegmentStatistics.SegmentsEdited,
						SegmentsLocked = doc.DocumentInfo.SegmentStatistics.SegmentsLocked,
						SegmentsWithErrors = doc.Document.Rows.Count(r => r.Source.NumberOfStructuralTags != r.Target.NumberOfStructuralTags),
					});
			}
			return res.ToArray();
		}

		public ConfirmAndUpdateResult ConfirmAndUpdate(string[] sourceXliffFilesFullPath, string[] targetXliffFilesFullPath, string tmFolder, ConfirmAndUpdateOptions options)
		{
			if (sourceXliffFilesFullPath == null)
				throw new ArgumentNullException("sourceXliffFilesFullPath");
			if (sourceXliffFilesFullPath.Length == 0)
				throw new ArgumentException("No xliff files specified.");
			// Target paths are optional; their count is compared with the source count only when
			// they are given.
			if (targetXliffFilesFullPath != null)
				if (sourceXliffFilesFullPath.Length != targetXliffFilesFullPath.Length)
					throw new ArgumentException("targetXliffFilesFullPath does not contain the same nmumer of elements as sourceXliffFilesFullPath.");
			if (string.IsNullOrEmpty(tmFolder))
				throw new ArgumentNullException("tmFolder");
			if (options == null)
				throw new ArgumentNullException("options");
			// Only zero is rejected; no other value of SegmentsToStoreInMemory is checked here.
			if (options.SegmentsToStoreInMemory == 0)
				throw new ArgumentException("ConfirmAndUpdateOptions.SegmentsToStoreInMemory cannot be zero.");
			// UserNameBehavior must be 1 to 4 inclusive.
			if (options.UserNameBehavior < 1 || options.UserNameBehavior > 4)
				throw new ArgumentException("ConfirmAndUpdateOptions.UserNameBehavior value not valid.");

			// The single TM folder is wrapped in an array to reuse the multi-folder verification.
			TMHandler.VerifyTMsValid(new string[] { tmFolder });
			if (options.CustomMetaValues != null)
				TMHandler.GetCustomMetas(
					options.CustomMetaValues, 
					TMOperationsHelper.GetMetaScheme(tmFolder)
				);

			using (TranslationDocumentList docs = DocumentService.ImportMqXliffs(sourceXliffFilesFullPath, targetXliffFilesFullPath))
			using (TMHandler tmHandler = new TMHandler())
			{
				if (!docs.All(doc => doc.SourceLangCode == docs.First().SourceLangCode))
					throw new InvalidOperationException("The documents specified have different source languages.");
				if (!docs.All(doc => doc.DocumentInfo.TargetLangCode == docs.First().DocumentInfo.TargetLangCode))
					throw new InvalidOperationException("The documents specified have different target languages.");

				// This call passes false where Analyze and PreTranslate pass true, and checks only
				// the one folder.
				TMHandler.VerifyLangs(
					docs.First().SourceLangCode,
					docs.First().DocumentInfo.TargetLangCode,
					false,
					tmFolder
				);

				// The TM is opened with null settings, unlike the other jobs that pass the
				// caller's settings string.
				tmHandler.Open(tmFolder, null);

				ConfirmAndUpdateResult res;
				using (ConfirmAndUpdateController cuJob = new ConfirmAndUpdateController(docs.Documents.ToArray(), tmHandler, options))
				{
					cuJob.DoJob();
					// The result is taken from the controller before it is disposed by the using
					// block.
					res = cuJob.GetResult();
				}

				// Without target paths the documents are not written back, though the job result
				// is still returned.
				if (targetXliffFilesFullPath != null)
					foreach (TranslationDocument doc in docs)
						DocumentService.ExportToMqXliff(doc, doc.ExportPath);

				// Returning inside the using blocks disposes the TM handler and documents after
				// the result is captured.
				return res;
			}
		}

		#endregion
	}
}
