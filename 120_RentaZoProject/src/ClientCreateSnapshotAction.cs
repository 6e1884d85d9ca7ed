/*
 * Creates a snapshot minor version for each selected document that already has a major version,
 * recording the project's creator and the action's comment. Documents are first split into
 * versioned ones and failed items with a not-versioned message. Each snapshot is then created in
 * its own try block, so one failure does not stop the rest.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using RentaZo.Common;
using RentaZo.CoreStructures.Versioning;
using RentaZo.TranslationEnvironment.ProjectTemplate;

using Bridarix.Utils;

namespace RentaZo.Project
{
  public class ClientCreateSnapshotAction : ClientAutomatedActionBase
  {
    public ClientCreateSnapshotAction(CreateSnapshotSettings settings)
      : base(settings)
    {
    }

    public override string Title
    {
      get { return RentaZoResourceManager.Instance.GetString("CreateSnapshotAction.ProgressTitle"); }
    }

    internal override ClientAutomatedActionResult RunActionCore(ClientAutomatedActionContext context)
    {
      CreateSnapshotSettings settings = Settings as CreateSnapshotSettings;

      List<ProjectTranslationDocumentInfo> versionedDocs = new List<ProjectTranslationDocumentInfo>();
      List<ClientAutomatedActionResult.FailedItemDescriptor> failedDocuments = new List<ClientAutomatedActionResult.FailedItemDescriptor>();

      string problemDescriptionNotVersioned = RentaZoResourceManager.Instance.GetString("CreateSnapshotAction.ProblemDescription.NotVersioned");

      foreach (ProjectTranslationDocumentInfo docInfo in context.ProjectDocument.TranslationInfos.Where(d => context.DocumentGuids.Contains(d.DocumentGuid)))
      {
        // A MajorVersion of 0 puts the document into the failed list instead of giving it a
        // snapshot.
        if (docInfo.MajorVersion > 0)
        {
          versionedDocs.Add(docInfo);
        }
        else
        {
          failedDocuments.Add(new ClientAutomatedActionResult.FailedItemDescriptor(docInfo.Name, docInfo.TargetLangCode, problemDescriptionNotVersioned));
        }
      }

      if (versionedDocs.Count == 0)
      {
        return new ClientAutomatedActionResult(false, null, context.DocumentGuids.Count, failedDocuments);
      }

      foreach (ProjectTranslationDocumentInfo docInfo in versionedDocs)
      {
        try
        {
          context.ProjectDocument.VersionController.CreateMinor(docInfo.DocumentInfo, new MinorVersionCreateParams(MinorCreationReason.Snapshot, context.ProjectDocument.ProjectInfo.CoreInfo.CreatedBy, null, settings.Comment));
        }
        catch(Exception ex)
        {
          // The exception message becomes the failed item's description, and the loop moves on to
          // the next document.
          Log.WriteError("There was an error during creating document snapshot.", ex);
          failedDocuments.Add(new ClientAutomatedActionResult.FailedItemDescriptor(docInfo.Name, docInfo.TargetLangCode, ex.Message));
        }
      }

      // Example: with three selected documents, one with MajorVersion 0 and one whose CreateMinor
      // throws, there are two failed items, success is false and the total is 3.
      return new ClientAutomatedActionResult(failedDocuments.Count == 0, null, context.DocumentGuids.Count, failedDocuments);
    }
  }
}
