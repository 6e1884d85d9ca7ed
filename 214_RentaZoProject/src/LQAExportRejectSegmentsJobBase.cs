/*
 * Builds an LQA error report by walking the rows of a scope of documents and collecting them into
 * one GlobalLQADocInfo. A derived class supplies the scope manager, and DoJob reads currentDoc,
 * currentModel and the index fields that onDocumentStart sets, so onDocumentStart must run for a
 * document before its rows are enumerated, with onDocumentEnd after them. onDocumentStart
 * registers the document as empty, as lacking an LQA model, or under its model. DoJob adds row
 * info and per-category error counts, and onDocumentEnd settles pass/fail. The result is returned
 * as the object or as a compact byte serialization, and a telemetry event is sent.
 */
using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.CoreStructures;
using RentaZo.Project.ProjectOperations.LQARejectedSegmentExport;
using RentaZo.Project.Telemetry;
using RentaZo.Translation;
using RentaZo.TranslationMemory.Common;
using RentaZo.Utils.Zip;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Xml.XPath;
using Bridarix.Utils;
using Bridarix.Utils.Serialization;
using RentaZo.Common.Telemetry.AppInsights;
using Microsoft.Extensions.DependencyInjection;

namespace RentaZo.Project
{
	public abstract class LQAExportRejectSegmentsJobBase<TGuiContext> : JobBaseWithExecutionContext<TGuiContext>
		where TGuiContext : IGuiContext
	{
		public Scope Scope;
		protected readonly IProjectInfo projectInfo;

		protected LQAExportRejectedSegmentsOptions lqaExportOptions;

		protected LQAModel currentModel;

		protected GlobalLQADocInfo globalDocInfo;

		protected IDocumentAccessor currentDoc;

		protected abstract IScopeManager getScopeManager();
		protected abstract void targetLanguageOfProcessedDocumentsChanged(LanguagePair newLangPair);

		/// <summary>
		/// Index returned by GlobalLQADocInfo.AddNewElement for the current document that has an
		/// LQA model; it is -1 until the first such document is started.
		/// </summary>
		protected int currentIntIdx = -1;
		/// <summary>
		/// Running index of documents without an LQA model; it starts at -1 so the first such
		/// document gets 0 after the increment in onDocumentStart.
		/// </summary>
		protected int currIdxOfDocWithoutLQAModel = -1;
        private string creationSource;

        protected LQAExportRejectSegmentsJobBase(IProjectInfo project, LQAExportRejectedSegmentsOptions opts, string creationSource)
		{
			// Only the options are checked here; a null project gives the global info an empty
			// project name.
			if (opts == null)
			{
				throw new ArgumentNullException("opts");
			}
			projectInfo = project;
            lqaExportOptions = opts;

			var projectName = "";
			if (project != null)
			{
				projectName = project.Name;
			}
			globalDocInfo = new GlobalLQADocInfo(projectName);
            this.creationSource = creationSource;
        }

        public override void DoJob()
		{
            using (var scopeManager = getScopeManager())
			{
				// With several documents the project name goes into one top-level header; with a
				// single document onDocumentStart puts it into that document's header instead.
				if (scopeManager.NumberOfDocuments > 1)
				{
					globalDocInfo.ToplevelHeader = projectInfo.Name + RentaZoResourceManager.Instance.GetString("Project.LQAExportRejectedSegments.LQAErrorReport");
				}

				foreach (var docData in scopeManager)
				{
					// Counters are updated for every enumerated row, before the checks below
					// decide whether the row is also recorded.
					globalDocInfo.IncrementRowCounters(currentDoc[docData.RowIndex], currentModel.RevisionID, currentDoc.DocumentGuid);

					// Rejected rows of a document without an LQA model (RevisionID is Guid.Empty)
					// are filed under the index held in currIdxOfDocWithoutLQAModel.
					if (currentModel.RevisionID == Guid.Empty && docData.Decoration.TranslationState == TranslationStates.Rejected)
					{
						globalDocInfo.AddRowInfoForDocsWithoutLQAModel(currIdxOfDocWithoutLQAModel, new LQARowInfo(docData, null));
					}
					if (docData.Decoration.LQAErrors.Count > 0)
					{
						globalDocInfo.AddNewRowInfo(currentModel.RevisionID, currentIntIdx, new LQARowInfo(docData, currentModel));
					}

					processLQAErrorsForSummary(docData);

					jobInfo.CurrentProgress++;
                    // Cancellation is checked after each row; breaking still falls through to
                    // building Result and sending telemetry, so a cancelled job returns a partial
                    // report.
                    if (jobInfo.IsCancelled)
					{
                        break;
                    }
				}
			}
			Result = getResult();

			var telemetryService = MSDependencyContainer.Instance.ServiceProvider.GetService<IRentazoTelemetryLogger>();
			if (telemetryService != null)
			{
				telemetryService.TrackEvent(new CreateLqaErrorListReportEvent()
				{
					Scope = this.Scope.ToString(),
					ReportMode = lqaExportOptions.ActualExportMode.ToString(),
					ReportFormat = lqaExportOptions.ActualExportFormat.ToString(),
					Source = this.creationSource
				});
			}
		}

		private void processLQAErrorsForSummary(IScopeItem item)
		{
			foreach (LQAErrorInfo error in item.Decoration.LQAErrors)
			{
				// When the model counts repeated errors as one, repetitions are left out of the
				// summary counts.
				if (currentModel.PassFailCriterion.CountMultipleErrorOccuranceAsOne && error.IsRepetition)
				{
					continue;
				}

				int severityIndex = currentModel.UseSeverityLevels ? error.SeverityIdx : 0;

				// Counts are keyed by "category_subcategory", e.g. CategoryIdx 2 and
				// SubCategoryIdx 5 give "2_5"; without severity levels every error is counted
				// under severity 0.
				globalDocInfo.IncreaseCountInfo(currentModel.RevisionID, item.DocumentInfo.DocumentGuid, error.CategoryIdx + "_" + error.SubCategoryIdx, severityIndex);
			}
		}

		private object getResult()
		{
			// SerializeResult chooses between a byte array written by CompactSave and the live
			// GlobalLQADocInfo object.
			if (lqaExportOptions.SerializeResult)
			{
				var data = new ByteBuffer(84975);
				globalDocInfo.CompactSave(data);
				return data.GetRawBufferCopy();
			}
			else
			{
				return globalDocInfo;
			}
		}

		protected void onDocumentStart(IDocumentAccessor doc, LQAModel model, string headerName, string docName, string reviewerName, string translatorName)
		{
			using (var scopeManager = getScopeManager())
			{
				if (scopeManager.NumberOfDocuments == 1)
				{
					headerName += " (" + projectInfo.Name + ") " + RentaZoResourceManager.Instance.GetString("Project.LQAExportRejectedSegments.LQAErrorReport");
				}

				// Global progress counts documents and per-document progress counts rows;
				// CurrentProgress is reset to 0 at the end of this method and set to MaxProgress
				// in onDocumentEnd.
				jobInfo.MaxGlobalProgress = scopeManager.NumberOfDocuments;
				jobInfo.MaxProgress = doc.RowCount;
			}

			currentModel = model;
			currentDoc = doc;

			// Exactly one of three registrations happens: an empty document is recorded as such, a
			// document without a model gets an individual info marked failed under the next
			// no-model index, and any other document is added under its model, which sets
			// currentIntIdx.
			if (currentDoc.AllRowCount == 0)
			{
				var emptyDocInfo = new LqaEmptyDocInfo(currentDoc.DocumentGuid, headerName, docName, doc.DocumentInfo.StaticInfo.TargetLangCode);
				globalDocInfo.AddEmptyDocument(emptyDocInfo);
				jobInfo.LogInfoLocalized(ExceptionMessageSources.Import, "Project.LQAExportRejectedSegments.EmptyDocLog", docName);
			}
			else if (currentModel.RevisionID == Guid.Empty)
			{
				currIdxOfDocWithoutLQAModel++;

				int pendingTranslationCount = 0;
				foreach (var row in currentDoc.Rows)
				{
					if (row.Decoration.TranslationState == TranslationStates.Rejected)
					{
						pendingTranslationCount++;
					}
				}

				var docInfo = new IndividualLQADocInfo(headerName, docName, reviewerName, translatorName,
					DateTime.Now.ToShortDateString(), doc.DocumentGuid, "", doc.DocumentInfo.StaticInfo.TargetLangCode);

				docInfo.Failed = true;
				globalDocInfo.AddNewIndividualDocInfoWithoutLQAModel(currIdxOfDocWithoutLQAModel, docInfo);
				jobInfo.LogInfoLocalized(ExceptionMessageSources.Import, "Project.LQAExportRejectedSegments.NoModelLog", docName);
			}
			else
			{
				var docInfo = new IndividualLQADocInfo(headerName, docName, reviewerName, translatorName,
					DateTime.Now.ToShortDateString(), doc.DocumentGuid, model.Name, doc.DocumentInfo.StaticInfo.TargetLangCode);

				currentIntIdx = globalDocInfo.AddNewElement(docInfo, doc.DocumentGuid, currentModel);
			}

			// A document without LQA errors is logged as error-free.
			if (isErrorFree(doc))
			{
				jobInfo.LogInfoLocalized(ExceptionMessageSources.Import, "Project.LQAExportRejectedSegments.ErrorFreeLog", docName);
			}

			jobInfo.CurrentProgress = 0;
		}

		private bool isErrorFree(IDocumentAccessor doc)
		{
			foreach (TranslationRowImpl translationRowImpl in doc.Rows)
			{
				if (translationRowImpl.Decoration.LQAErrors.Count > 0)
				{
					return false;
				}
			}
			return true;
		}

		protected void onDocumentEnd()
		{
			// Pass/fail is settled per document after all its rows were counted, using the same
			// RevisionID and currentIntIdx set when the document started.
			globalDocInfo.UpdatePassFailStatus(currentModel.RevisionID, currentDoc.DocumentGuid, currentIntIdx);

			jobInfo.CurrentProgress = jobInfo.MaxProgress;
			jobInfo.CurrentGlobalProgress++;
		}
	}
}
