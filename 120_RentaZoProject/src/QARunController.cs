/*
 * Drives a QA run. ExecuteJob collects the scope and options from QAScopeSelectionForm and runs a
 * QARunJob under a progress form. It then optionally exports a QA report, opens protocol resolving
 * and creates a view of the rows with errors and warnings. GetQAConfigForTM picks the QA
 * configuration for checking a translation memory, preferring the project's own settings for that
 * language. The nested TMHistoryEntry and ErronousRowReference classes are small data holders for
 * TM entries and for rows found by QA.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
using RentaZo.Application;
using RentaZo.Common;
using RentaZo.Common.Framework;
using RentaZo.Common.ResFx;
using RentaZo.Controls;
using RentaZo.Controls.Application.UserSettings;
using RentaZo.Controls.Job;
using RentaZo.Languages;
using RentaZo.Project.LogicAndData;
using RentaZo.Project.Reports.QA;
using RentaZo.Project.TabDocuments.SegmentInfoListing;
using RentaZo.QA;
using RentaZo.TranslationMemory.Common;
using RentaZo.TranslationMemory.GUI;
using RentaZo.Translation;
using RentaZo.CoreStructures;
using RentaZo.Controls.Application;
using TranslationRow = RentaZo.CoreStructures.TranslationRow; // not 147's old grid row RentaZo.Controls.TranslationRow

namespace RentaZo.Project
{
	public class QARunController
	{
		private readonly ProjectDocument projectDocument;

		public QARunController(ProjectDocument projectDoc)
		{
			this.projectDocument = projectDoc;
		}

		/// <summary>
		/// Returns the QA configuration for a TM's target language. With no project, or with a
		/// language the project doesn't target, it falls back to the application's QASettings
		/// resources. Exactly one resource for that language is opened, read and closed; zero or
		/// several give the handler's default object.
		/// </summary>
		public static QAConfigurations GetQAConfigForTM(ProjectDocument projectDoc, Languages.Language tmTargetLang)
		{
			QAConfigurations qaConfig;
			if (projectDoc != null && projectDoc.ProjectInfo.CoreInfo.TargetLangCodes.Find(l => l == tmTargetLang.LangCode) != null)
			{ // the TM's language exists in the project, use its config
				qaConfig = projectDoc.TranslationEnvironments[tmTargetLang.LangCode]
					.QAConfigurationManager.Config;
			}
			else
			{ // language doesn't exist in the project, use the standard way: 
				// if there are resources, use the first one. we found no other way.
				// if there are no resources, take the standard one.
				var resRegistry = ProjectResourceRegistry.LoadAndOpenApplicationOrDefaultResources("QASettings",
					new string[] { tmTargetLang.LangCode });
				if (resRegistry.Count(tmTargetLang.LangCode) == 1)
				{
					ResourceRef res = resRegistry.GetSingleResource(tmTargetLang.LangCode);
					// Set only after OpenResource returns, so the finally block closes the
					// resource only when opening it succeeded, even if GetData throws.
					bool shouldClose = false;
					try
					{
						GlobalServiceManager.Instance.BaseServices.ClientResourceManager.OpenResource(res.Url,
							"QASettings", res.Guid);
						shouldClose = true;
						qaConfig = (QAConfigurations)GlobalServiceManager.Instance.BaseServices.ClientResourceManager.GetData(
							res.Url, "QASettings", res.Guid);
					}
					finally
					{
						if (shouldClose)
						{
							GlobalServiceManager.Instance.BaseServices.ClientResourceManager.CloseResource(res.Url, res.Guid);
						}
					}
				}
				else
				{
					qaConfig =
						(QAConfigurations)
							ResourceManager.Instance.GetHandler("QASettings").CreateDefaultResourceObject(null);
				}
			}

			return qaConfig;
		}
		
		/// <summary>
		/// History of TM modifications caused by QA protocols.
		/// </summary>
		public class TMHistoryEntry
		{
			public RentaZo.TranslationMemory.Common.TMEntry TMEntry;
			public bool ModifiedForReal;

			public TMHistoryEntry(RentaZo.TranslationMemory.Common.TMEntry entry, bool modified)
			{
				TMEntry = entry;
				ModifiedForReal = modified;
			}
			/// <summary>
			/// Equivalent to the two-argument constructor with modified set to false.
			/// </summary>
			public TMHistoryEntry(RentaZo.TranslationMemory.Common.TMEntry entry)
			{
				TMEntry = entry;
				ModifiedForReal = false;
			}
		}
		
		public class ErronousRowReference
		{
			/// <summary>
			/// Set only through the constructor, so a reference stays fixed after creation.
			/// </summary>
			public Guid DocumentID { get; private set; }
			public int RowIndex { get; private set; }
			public TranslationRow Row { get; private set; }

			public ErronousRowReference(Guid documentId, int rowIndex, TranslationRow row)
			{
				DocumentID = documentId;
				RowIndex = rowIndex;
				Row = row;
			}
		}

		public void ExecuteJob()
		{
			var projectOpen = projectDocument != null;
			var transDocumentActive =
				ClientApplication.Instance.WindowManager.ActiveDocument is TranslationDocument;
			var segSelected = transDocumentActive && ((TranslationControl)ClientApplication.Instance.WindowManager.ActiveDocument
				.DocumentControl).GetSelectedRowIndexes().Length != 0;	
			Scope scope;
			ITMDirectEditHandler tmDE;
			TMGlobalInfo tmInfo;
			bool createView;
			bool proceedToProtocolResolving;
			QAReportConfig reportConfig;

			// Every choice is copied out of the form before the using block disposes it.
			using (var qaScopeSelectionForm = new QAScopeSelectionForm())
			{
				if (qaScopeSelectionForm.ShowDialog(ThreadParentFormHelper.ApplicationMainForm) != DialogResult.OK)
					return;

				scope = qaScopeSelectionForm.Scope;
				tmDE = qaScopeSelectionForm.TMDirectEditHandler;
				tmInfo = qaScopeSelectionForm.TMInfo;
				createView = qaScopeSelectionForm.CreateView;
				proceedToProtocolResolving = qaScopeSelectionForm.ProceedToResolving;
				reportConfig = qaScopeSelectionForm.ReportConfig;

				// The locked-row choice is kept in user application data and read back from there
				// for the job, the report and the resolving step, so all three see the same value.
				UserApplicationData.Instance.IncludeLockedRowsinQA = qaScopeSelectionForm.IncludeLockedRows;
			}

			// A null report config means no report: the flag falls back to false both here and in
			// the check below.
			var job = new QARunJob(projectDocument, scope, UserApplicationData.Instance.IncludeLockedRowsinQA, reportConfig?.GenerateReport ?? false, proceedToProtocolResolving);
			job.TMInfo = tmInfo;
			job.TMDirectEditHandler = tmDE;
			job.CreateView = createView;

			ClientJobExecuter.ExecuteWithProgressForm(job, ThreadParentFormHelper.ApplicationMainForm, false, false);

			if (reportConfig?.GenerateReport ?? false)
			{
				QAReportGenerator reportGenerator;
				ResolveErrorWarningDocument resolveErrorWarningDocument = null;
				// TM scope builds the resolve document from the job's TM errors and warnings;
				// other scopes let the controller build it from the scope.
				if (scope == Scope.TM)
				{
					resolveErrorWarningDocument =
						ResolveErrorsWarningsController.getResolveErrorsWarningsOnTMDocument(job.TMErrors,
							job.TMWarnings, job.TMDirectEditHandler, job.TMInfo);
					reportGenerator = new TranslationMemoryQAReportGenerator(new QAReportGeneratorConfig(reportConfig.SeparateReportsPerTranslator, 
						reportConfig.SeparateReportsPerTranslator, reportConfig.ReportPath), resolveErrorWarningDocument);

				}
				else
				{
					resolveErrorWarningDocument = ResolveErrorsWarningsController.getResolveErrorsWarningsDocument(scope, false, UserApplicationData.Instance.IncludeLockedRowsinQA);
					reportGenerator = new ProjectQAReportGenerator(new QAReportGeneratorConfig(reportConfig.SeparateReportsPerTranslator,
						reportConfig.SeparateReportsPerTranslator, reportConfig.ReportPath), resolveErrorWarningDocument);
				}

				reportGenerator.ExportReport();
				// The argument is true when the job failed or protocol resolving wasn't chosen,
				// and false only when resolving follows.
				resolveErrorWarningDocument.CloseDocument(!job.FinishedSuccessfully || !proceedToProtocolResolving);
			}

			// Resolving opens only after a successful job and when the user asked for it, while
			// the report above is exported whatever the outcome.
			if (job.FinishedSuccessfully)
			{
				if (proceedToProtocolResolving)
				{ 
					if (scope == Scope.TM)
					{
						ResolveErrorsWarningsController.ExecuteResolveErrorsWarningsOnTM(job.TMErrors,
							job.TMWarnings, tmDE, tmInfo);
					}
					else
					{
						ResolveErrorsWarningsController.ExecuteResolveErrorsWarnings(scope, false, UserApplicationData.Instance.IncludeLockedRowsinQA);
					}
				}
			}

			// The view is created whenever the user asked for it, regardless of job success.
			if (createView)
				CreateViewForQAChecksController.Execute(job.RowsWithErrosAndWarnings, projectDocument);            
		}
	}
}
