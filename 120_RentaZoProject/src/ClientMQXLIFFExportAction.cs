/*
 * Runs the automated MQXLIFF bilingual export for the documents selected in the action context.
 * Selected documents with IsSDLPackageDocument or IsTIPPPackageDocument set are set aside as
 * failed items with a localized reason. The rest go to an export controller, which is prepared
 * with the action settings and the context's placeholder resolver and then run as a job inside the
 * context's embedding job. The result merges both sets of skipped items and counts every selected
 * document.
 */
using RentaZo.Common;
using RentaZo.Controls.Job;
using RentaZo.Project.TranslationDocImportExport;
using RentaZo.TranslationEnvironment.ProjectTemplate;
using System.Linq;
using System.Collections.Generic;

namespace RentaZo.Project
{
	internal class ClientMQXLIFFExportAction : ClientAutomatedActionBase
	{
		public ClientMQXLIFFExportAction(MQXLIFFExportSettings settings) : base (settings) { }

		public override string Title { get { return RentaZoResourceManager.Instance.GetString("MQXLIFFExportAction.ProgressTitle"); } }

		internal override ClientAutomatedActionResult RunActionCore(ClientAutomatedActionContext context)
		{
			// The cast yields null if Settings is of another type; the value is only handed on to
			// PrepareMQXLIFFBilingualExport.
			var settings = Settings as MQXLIFFExportSettings;

			// Select exportable documents from all the target documents first
			List<ProjectTranslationDocumentInfo> exportableDocuments = new List<ProjectTranslationDocumentInfo>();
			List<ClientAutomatedActionResult.FailedItemDescriptor> skippedDocumentDescriptions = new List<ClientAutomatedActionResult.FailedItemDescriptor>();
			string descriptionSDLPackageExport = RentaZoResourceManager.Instance.GetString("MQXLIFFExportAction.ProblemDescription.SDLPackageDocument");
			string descriptionTIPPPackageExport = RentaZoResourceManager.Instance.GetString("MQXLIFFExportAction.ProblemDescription.TIPPPackageDocument");
			// Only translation infos whose GUID is in the context's selection are considered. The
			// package flags are tested in this order, so each document lands in exactly one of the
			// two lists.
			foreach (ProjectTranslationDocumentInfo docInfo in context.ProjectDocument.TranslationInfos.Where(d => context.DocumentGuids.Contains(d.DocumentGuid)))
			{
				if (docInfo.IsSDLPackageDocument)
					skippedDocumentDescriptions.Add(new ClientAutomatedActionResult.FailedItemDescriptor(docInfo.Name, docInfo.TargetLangCode, descriptionSDLPackageExport));
				else if (docInfo.IsTIPPPackageDocument)
					skippedDocumentDescriptions.Add(new ClientAutomatedActionResult.FailedItemDescriptor(docInfo.Name, docInfo.TargetLangCode, descriptionTIPPPackageExport));
				else
					exportableDocuments.Add(docInfo);
			}

			// there's no chance for succession if nothing left to export
			if (exportableDocuments.Count == 0)
			{
				// The count covers all selected documents, not only the exportable ones. For
				// example, 2 selected documents that are both package documents give a failed
				// result with count 2 and two descriptors.
				return new ClientAutomatedActionResult(isSuccessful: false, exception: null, documentCount: context.DocumentGuids.Count, failedItemDescriptors: skippedDocumentDescriptions);
			}

			#region initialize and execute export on the remaining documents
			var exportDocumentsActionJob = new AutomatedActionDocumentExportController(
				context.ProjectDocument,
				exportableDocuments.ToArray(),
				context.ProjectDocument.CreateExportControllerOptions(
					DocConverterFramework.Sdk.ExportUnfinishedDocumentOptions.NoChange()));

			exportDocumentsActionJob.PrepareMQXLIFFBilingualExport(settings, context.PlaceholderResolver);

			// execute
			if (exportDocumentsActionJob.SkippedDocuments.Count < exportableDocuments.Count)
				ClientJobExecuterForEmbedded.RegisterClientJobAndWaitForFinish(context.EmbeddingJob, exportDocumentsActionJob);
			#endregion
			// Success needs a successfully finished job and no skipped documents from either
			// stage, so 4 exportable plus 1 package document is reported as failed even when the
			// export works. Union joins both failure lists without duplicates.
			return new ClientAutomatedActionResult(
				exportDocumentsActionJob.JobInfo.IsFinishedsuccessfully && skippedDocumentDescriptions.Count == 0 && exportDocumentsActionJob.SkippedDocuments.Count == 0,
				exportDocumentsActionJob.JobInfo.Exception,
				context.DocumentGuids.Count,
				skippedDocumentDescriptions.Union(exportDocumentsActionJob.SkippedDocuments));
		}
	}
}
