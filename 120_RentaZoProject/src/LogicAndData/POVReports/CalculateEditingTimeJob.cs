/*
 * Builds an editing-time report for a fixed set of translation documents, with one file result per
 * document plus a project summary. DoJob opens each document in a disposable scope, walks every
 * row and reads the commit info for the row's edit-time user role. It counts words and characters
 * in source and target, adds tag weights, and feeds the same values to both the file result and
 * the summary. Progress advances once per document against a maximum set in the constructor, and a
 * telemetry event is sent only after a successful finish.
 */
using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.Common.Telemetry.AppInsights;
using RentaZo.CoreStructures;
using RentaZo.Controls.Job;
using RentaZo.Project;
using RentaZo.Project.POVReports;
using RentaZo.Project.Telemetry;

namespace RentaZo.Project.LogicAndData.POVReports
{
	internal class CalculateEditingTimeJob : JobBaseWithExecutionContext<IGuiContextOwnerForm>
	{
		private readonly ProjectDocument projectDoc;

		private readonly ProjectTranslationDocumentInfo[] projectTranslationDocumentInfo;

		private readonly ReportSettings reportSettings;

		private readonly IRentazoTelemetryLogger telemetryLogger;

		public CalculateEditingTimeJob(ProjectDocument projectDoc, ProjectTranslationDocumentInfo[] projectTranslationDocumentInfo, ReportSettings reportSettings, IRentazoTelemetryLogger telemetryLogger)
		{
			this.projectDoc = projectDoc;
			this.projectTranslationDocumentInfo = projectTranslationDocumentInfo;
			this.reportSettings = reportSettings;
			this.telemetryLogger = telemetryLogger;
			// MaxProgress equals the document count because DoJob increments CurrentProgress once
			// per document; a null array throws here.
			base.JobInfo.MaxProgress = projectTranslationDocumentInfo.Length;
		}

		public override void DoJob()
		{
			EditingTimeReportResult editingTimeReportResult = new EditingTimeReportResult();
			ProjectTranslationDocumentInfo[] array = projectTranslationDocumentInfo;
			foreach (ProjectTranslationDocumentInfo projectTranslationDocumentInfo in array)
			{
				// The scope is disposed after each document, before progress is advanced.
				using (TranslationDocumentScope translationDocumentScope = new TranslationDocumentScope(projectTranslationDocumentInfo, projectDoc))
				{
					EditingTimeFileResult editingTimeFileResult = new EditingTimeFileResult(new ReportDocumentMetaInfo(projectTranslationDocumentInfo));
					for (int j = 0; j < translationDocumentScope.Document.FullRowCount; j++)
					{
						CoreStructures.TranslationRow translationRow = translationDocumentScope.Document[j];
						// The role selects which commit info is read; when there is no commit for
						// that role, match rate and editing time stay 0.
						ushort num = translationDocumentScope.Document.Accessor.UserRoleForEditTime(j);
						int num2 = 0;
						int num3 = 0;
						UserConfirmInfo commitInfo = translationRow.Decoration.GetCommitInfo(num);
						if (commitInfo != null)
						{
							num2 = commitInfo.MatchRate;
							num3 = commitInfo.EditingTime;
						}
						ushort translationState = translationDocumentScope.Document[j].Decoration.TranslationState;
						CoreStructures.WordCounts wordCounts;
						// WordCountMode 1 selects the RentaZo counting options and any other value
						// the Trados ones, for target and source alike.
						if (reportSettings.WordCountMode == 1)
						{
							wordCounts = CoreStructures.WordCounter.CountSegmentWordsForStatistics(translationRow.Target, CoreStructures.WordCountOptions.CreateRentaZo(), reportSettings.IncludeSpacesInCharCount);
						}
						else
						{
							wordCounts = CoreStructures.WordCounter.CountSegmentWordsForStatistics(translationRow.Target, CoreStructures.WordCountOptions.CreateTrados(), reportSettings.IncludeSpacesInCharCount);
						}
						CoreStructures.WordCounts wordCounts2;
						if (reportSettings.WordCountMode == 1)
						{
							wordCounts2 = CoreStructures.WordCounter.CountSegmentWordsForStatistics(translationRow.Source, CoreStructures.WordCountOptions.CreateRentaZo(), reportSettings.IncludeSpacesInCharCount);
						}
						else
						{
							wordCounts2 = CoreStructures.WordCounter.CountSegmentWordsForStatistics(translationRow.Source, CoreStructures.WordCountOptions.CreateTrados(), reportSettings.IncludeSpacesInCharCount);
						}
						// Tags add to the counts by weight. For example, 3 tags with a character
						// weight of 2 add 6 characters. Each weighted total is cast to int, so any
						// fractional part of the total is dropped.
						wordCounts.CharCount += (int)(reportSettings.TagWeightChar * translationRow.Target.FinalView.NumberOfTags);
						wordCounts.WordCount += (int)(reportSettings.TagWeightWord * translationRow.Target.FinalView.NumberOfTags);
						wordCounts2.CharCount += (int)(reportSettings.TagWeightChar * translationRow.Source.FinalView.NumberOfTags);
						wordCounts2.WordCount += (int)(reportSettings.TagWeightWord * translationRow.Source.FinalView.NumberOfTags);
						// The arguments are state, match rate, target chars and words, editing
						// time, source chars and words, and role; the summary call below receives
						// exactly the same values as each file result.
						editingTimeFileResult.Step(translationState, num2, wordCounts.CharCount, wordCounts.WordCount, num3, wordCounts2.CharCount, wordCounts2.WordCount, num);
						editingTimeReportResult.Summary.Step(translationState, num2, wordCounts.CharCount, wordCounts.WordCount, num3, wordCounts2.CharCount, wordCounts2.WordCount, num);
					}
					editingTimeReportResult.ByDocument.Add(editingTimeFileResult);
				}
				base.JobInfo.CurrentProgress++;
			}
			base.Result = editingTimeReportResult;
		}

		/// <summary>
		/// Runs after DoJob finishes; the event records the report settings and is skipped when the
		/// job did not finish successfully.
		/// </summary>
		protected override void onDoJobFinished()
		{
			base.onDoJobFinished();
			if (base.JobInfo.IsFinishedsuccessfully)
			{
				telemetryLogger.TrackEvent(new CreateEditingTimeReportEvent
				{
					IncludeSpacesInCharCounts = reportSettings.IncludeSpacesInCharCount,
					TagCharWeight = reportSettings.TagWeightChar,
					TagWordWeight = reportSettings.TagWeightWord,
					WordCountMode = reportSettings.WordCountMode
				});
			}
		}
	}
}
