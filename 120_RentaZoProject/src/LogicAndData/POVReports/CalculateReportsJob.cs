/*
 * Produces project reports by handing each kind of statistics to a separate job and waiting for
 * it. Each getter builds a controller or job for the wanted documents or language and runs it
 * through RegisterClientJobAndWaitForFinish on a separate worker thread without cancellation. It
 * then casts the job's Result to the expected type. The reviewer-change getter and the three LQA
 * getters throw NotSupportedException, and the creator name depends on how the report was created.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RentaZo.Common;
using RentaZo.Controls.Job;
using RentaZo.Project;
using RentaZo.Project.POVReports;
using RentaZo.TranslationEnvironment.ProjectTemplate;
using Microsoft.Extensions.DependencyInjection;

namespace RentaZo.Project.LogicAndData.POVReports
{
	public class CalculateReportsJob : CalculateReportJobBase<IGuiContextProgressForm>
	{
		private readonly ProjectDocument projectDoc;

		/// <summary>
		/// Machine-translation analysis options are built only when Settings is
		/// AnalysisWithMTReportSettings, copying its hit acceptance and unambiguous-match flag plus
		/// the resource filter; otherwise null is passed.
		/// </summary>
		public CalculateReportsJob(ProjectDocument projectDoc, ReportJobParams jobParams)
			: base(jobParams.ReportTypes, jobParams.CreationMethod, jobParams.Languages, jobParams.Documents, jobParams.Note, projectDoc.ProjectInfo.CoreInfo.ID, jobParams.Settings, jobParams.AnalysisSettings,
				jobParams.Settings is Reports.AnalysisWithMT.AnalysisWithMTReportSettings mt ? new ProjectOperations.AnalysisWithMT.AnalysisWithMTOptions { HitAcceptance = mt.HitAcceptance, OnlyUnambiguousMatches = mt.OnlyUnambiguousMatches, ResourceFilter = jobParams.ResourceFilter } : null)
		{
			this.projectDoc = projectDoc;
		}

		/// <summary>
		/// Chooses the input in this order: the given documents for the language, then every
		/// project translation info for a non-empty language, then the whole project scope when
		/// neither is set.
		/// </summary>
		protected override StatisticsResult.StatInfo getStatistics(string langCode, StatisticsOptions opts, bool sendStatisticsCreatedTelemetry)
		{
			PreTranslateAndStatisticsController preTranslateAndStatisticsController;
			if (documents != null)
			{
				// Cast throws InvalidCastException if an entry in documents is not a
				// ProjectTranslationDocumentInfo.
				preTranslateAndStatisticsController = new PreTranslateAndStatisticsController(projectDoc, (from doc in documents
					where doc.TargetLangCode == langCode
					select doc).Cast<ProjectTranslationDocumentInfo>().ToArray(), opts, createReport: false);
			}
			else if (!string.IsNullOrEmpty(langCode))
			{
				preTranslateAndStatisticsController = new PreTranslateAndStatisticsController(projectDoc, projectDoc.TranslationInfos.Where((ProjectTranslationDocumentInfo doc) => doc.TargetLangCode == langCode).ToArray(), opts, createReport: false);
			}
			else
			{
				preTranslateAndStatisticsController = new PreTranslateAndStatisticsController(projectDoc, Scope.Project, opts, createReport: false);
			}
			preTranslateAndStatisticsController.SendStatisticsCreatedTelemetry = sendStatisticsCreatedTelemetry;
			// Result is read only after this call returns, since it waits for the controller to
			// finish.
			ClientJobExecuterForEmbedded.RegisterClientJobAndWaitForFinish(this, preTranslateAndStatisticsController, separateWorkerThread: true, canCancel: false, forceCancel: false);
			return (StatisticsResult.StatInfo)preTranslateAndStatisticsController.Result;
		}

		protected override RentaZo.Project.POVReports.EditDistanceProjectResults getEditDistanceStatistics(string langCode, RentaZo.Project.CalculateEditDistanceJobParams editDistanceParameters)
		{
			// Both branches use the document-array constructor, so the edit-distance job sends no
			// telemetry of its own. Its documents are the given ones, or all project translation
			// infos when none are given, filtered by language.
			CalculateEditDistanceJob job = ((documents != null) ? new CalculateEditDistanceJob(projectDoc, (from doc in documents
				where doc.TargetLangCode == langCode
				select doc).Cast<ProjectTranslationDocumentInfo>().ToArray(), editDistanceParameters) : new CalculateEditDistanceJob(projectDoc, (from doc in projectDoc.TranslationInfos
				where doc.TargetLangCode == langCode
				select doc).Cast<ProjectTranslationDocumentInfo>().ToArray(), editDistanceParameters));
			ClientJobExecuterForEmbedded.RegisterClientJobAndWaitForFinish(this, job, separateWorkerThread: true, canCancel: false, forceCancel: false);
			return (RentaZo.Project.POVReports.EditDistanceProjectResults)job.Result;
		}

		protected override EditingTimeReportResult getEditingTimeStatistics(string langCode)
		{
			// Takes every project translation info for the language; the documents field is not
			// consulted here.
			ProjectTranslationDocumentInfo[] projectTranslationDocumentInfo = (from doc in projectDoc.TranslationInfos
				where doc.TargetLangCode == langCode
				select doc).Cast<ProjectTranslationDocumentInfo>().ToArray();
			// The logger is resolved from the dependency container and handed to the job, which
			// sends the editing-time telemetry event.
			RentaZo.Common.Telemetry.AppInsights.IRentazoTelemetryLogger service = MSDependencyContainer.Instance.ServiceProvider.GetService<RentaZo.Common.Telemetry.AppInsights.IRentazoTelemetryLogger>();
			CalculateEditingTimeJob job = new CalculateEditingTimeJob(projectDoc, projectTranslationDocumentInfo, reportSettings, service);
			ClientJobExecuterForEmbedded.RegisterClientJobAndWaitForFinish(this, job, separateWorkerThread: true, canCancel: false, forceCancel: false);
			return (EditingTimeReportResult)job.Result;
		}

		protected override ReviewerChangeReport getReviewerChangeStatistics(ReviewerChangeReportCreationSettings reviewerChangeReportCreationSettings)
		{
			throw new NotSupportedException();
		}

		protected override ChangeTrackReportResult getChangeTrackStatistics(ChangeTrackReportSettings ctReportSettings)
		{
			// The callback stores the generated report files on ChangeTrackReport when the job
			// supplies them.
			CalculateChangeTrackReportJob job = new CalculateChangeTrackReportJob(projectDoc, delegate(Dictionary<string, string> reportFiles)
			{
				base.ChangeTrackReport.ReportFiles = reportFiles;
			}, reportSettings);
			ClientJobExecuterForEmbedded.RegisterClientJobAndWaitForFinish(this, job, separateWorkerThread: true, canCancel: false, forceCancel: false);
			return (ChangeTrackReportResult)job.Result;
		}

		protected override ProjectOperations.LQACountInfos GetLqaStatistics(Reports.LqaStatisticsReportSettings lqaStatisticsOptions)
		{
			throw new NotSupportedException();
		}

		protected override Reports.Lqa.LqaStatisticsOverviewResult GetLqaStatisticsOverview(ReportSettings lqaStatisticsOptions)
		{
			throw new NotSupportedException();
		}

		protected override ProjectOperations.LQARejectedSegmentExport.GlobalLQADocInfo GetLqaErrorList(ReportSettings lqaErrorListOptions)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Only manual reports name a user, the project's creator. Automated, content-provider and
		/// WSAPI reports use "n/a", and any other method throws NotSupportedException.
		/// </summary>
		protected override string getReportCreatorUserName()
		{
			return creationMethod switch
			{
				ReportCreationMethod.Manual => projectDoc.CreatedBy, 
				ReportCreationMethod.AutomatedAction => "n/a", 
				ReportCreationMethod.ContentProvider => "n/a", 
				ReportCreationMethod.WSAPI => "n/a", 
				_ => throw new NotSupportedException(), 
			};
		}
	}
}
