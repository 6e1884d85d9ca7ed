/*
 * Exports the selected documents' translations when the settings ask for export to the stored
 * path, leaving out documents that came from SDL or TIPP packages. collectDocInfos splits the
 * selection into exportable documents and failed items. RunActionCore then lets
 * AutomatedActionDocumentExportController prepare the export and runs it as an embedded job if any
 * document remains unskipped. The package failures and the controller's skipped documents are
 * merged into the result.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using RentaZo.Common;
using RentaZo.Controls.Job;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.Project.TranslationDocImportExport;
using RentaZo.TranslationEnvironment.ProjectTemplate;

namespace RentaZo.Project
{
  internal class ClientExportAction : ClientAutomatedActionBase
  {
    public ClientExportAction(ExportSettings settings)
      : base(settings)
    {
    }

    public override string Title
    {
      get { return RentaZoResourceManager.Instance.GetString("ExportAction.ProgressTitle"); }
    }

    internal override ClientAutomatedActionResult RunActionCore(ClientAutomatedActionContext context)
    {
      ExportSettings exportSettings = this.Settings as ExportSettings;

      Exception exception = null;
      List<string> exportedFileNames = null;
      bool success = false;
      List<ClientAutomatedActionResult.FailedItemDescriptor> skippedFileNames = null;

      List<ProjectTranslationDocumentInfo> docInfos = new List<ProjectTranslationDocumentInfo>();
      List<ClientAutomatedActionResult.FailedItemDescriptor> failedDocuments = new List<ClientAutomatedActionResult.FailedItemDescriptor>();

      // Fills both lists in place.
      collectDocInfos(context, docInfos, failedDocuments);

      // When this setting is off, nothing is exported and success stays false; the result carries
      // only the package failures.
      if (exportSettings.ExportTranslationsStoredPath)
      {
        if (docInfos.Count == 0)
        {
          return new ClientAutomatedActionResult(false, null, context.DocumentGuids.Count, failedDocuments);
        }

        AutomatedActionDocumentExportController controller = new AutomatedActionDocumentExportController(context.ProjectDocument, docInfos.ToArray(),
          context.ProjectDocument.CreateExportControllerOptions(ExportUnfinishedDocumentOptions.DefaultFix()));

        // Preparation fills SkippedDocuments, which decides whether the job runs at all.
        controller.PrepareNormalExport();
        // Example: if both of two exportable documents are skipped, the job is not run, and
        // success is false because the skip count is 2.
        if (controller.SkippedDocuments.Count < docInfos.Count)
        {
          ClientJobExecuterForEmbedded.RegisterClientJobAndWaitForFinish(context.EmbeddingJob, controller, false, false, true);
        }

        exportedFileNames = controller.ExportResults.Select(r => r.ExportedFilePath).ToList();
        // Success requires the job to succeed with no package failures and no skipped documents.
        success = controller.JobInfo.IsFinishedsuccessfully && failedDocuments.Count == 0 && controller.SkippedDocuments.Count == 0;
        exception = controller.JobInfo.Exception;

        skippedFileNames = controller.SkippedDocuments;
      }
      else
      {
        skippedFileNames = new List<ClientAutomatedActionResult.FailedItemDescriptor>();
      }

      // Union drops duplicate descriptors by their default equality while combining the two lists.
      return new ClientAutomatedActionResult(success, exception, context.DocumentGuids.Count, failedDocuments.Union(skippedFileNames));
    }

    /// <summary>
    /// Only documents whose GUID is among the selected ones are considered; a document flagged as
    /// both package kinds gets the SDL message.
    /// </summary>
    private void collectDocInfos(ClientAutomatedActionContext context, List<ProjectTranslationDocumentInfo> docInfos, List<ClientAutomatedActionResult.FailedItemDescriptor> failedDocuments)
    {
      string problemDescriptorSdl = RentaZoResourceManager.Instance.GetString("ExportAction.ProblemDescription.SDLPackageDocument");
      string problemDescriptorTIPP = RentaZoResourceManager.Instance.GetString("ExportAction.ProblemDescription.TIPPPackageDocument");

      foreach (ProjectTranslationDocumentInfo docInfo in context.ProjectDocument.TranslationInfos.Where(d => context.DocumentGuids.Contains(d.DocumentGuid)))
      {
        if (docInfo.IsSDLPackageDocument)
        {
          failedDocuments.Add(new ClientAutomatedActionResult.FailedItemDescriptor(docInfo.Name, docInfo.TargetLangCode, problemDescriptorSdl));
        }
        else if (docInfo.IsTIPPPackageDocument)
        {
          failedDocuments.Add(new ClientAutomatedActionResult.FailedItemDescriptor(docInfo.Name, docInfo.TargetLangCode, problemDescriptorTIPP));
        }
        else
        {
          docInfos.Add(docInfo);
        }
      }
    }
  }
}
