/*
 * Applies automatic translator and reviewer assignments to the selected documents and reports
 * documents for which no assignee could be found. RunActionCore asks the project document for
 * assignment parameters covering the context's document GUIDs and passes them to
 * AutoAssign.Assign. It then writes each returned item into that document's basic workflow info
 * and saves the info through the storage service, one item at a time. Warnings of the
 * no-suitable-assignee kind become failed items with a role-specific message, and any such warning
 * makes the result unsuccessful.
 */
using System;
using System.Linq;

using RentaZo.Common;
using RentaZo.Project.LogicAndData;
using RentaZo.Project.ProjectOperations.Assignment;
using RentaZo.TranslationEnvironment.ProjectTemplate;

using Bridarix.Utils;
using WorkflowRoles = RentaZo.CoreStructures.DocumentAssignmentRoles;

namespace RentaZo.Project
{
  public class ClientAutoAssignAction : ClientAutomatedActionBase
  {
    public ClientAutoAssignAction(AutoAssignSettings settings)
      : base(settings)
    {
    }

    public override string Title
    {
      get { return RentaZoResourceManager.Instance.GetString("AutoAssignDocumentsAction.ProgressTitle"); }
    }

    /// <summary>
    /// Each assignment item is saved as soon as it is applied, so an exception part way through
    /// leaves the earlier items stored; the base Run catches that exception and reports failure.
    /// </summary>
    internal override ClientAutomatedActionResult RunActionCore(ClientAutomatedActionContext context)
    {
      AutoAssignSettings settings = Settings as AutoAssignSettings;

      AutoAssignmentParams aassignparams = context.ProjectDocument.GetAutoAssignmentParams(context.DocumentGuids);
      AutoAssignmentResult aassignresult = AutoAssign.Assign(aassignparams);

      foreach (AssignmentItem assignItem in aassignresult.Assigments)
      {
        ProjectTranslationDocumentInfo docinfo = context.ProjectDocument.GetTranslationDocumentOrViewInfo(assignItem.DocumentGuid);

        if (assignItem.AssignmentType == AutoAssignmentTypes.SimpleAssign)
        {
          if (assignItem.Role == WorkflowRoles.Translator)
          {
            // Single throws unless MemberNames holds exactly one name, so a simple assignment with
            // zero or several members aborts the whole action.
            docinfo.WorkflowInfo.BasicWorkflowInfo.TranslatorName = assignItem.MemberNames.Single();
            docinfo.WorkflowInfo.BasicWorkflowInfo.TranslatorDeadline = new TimeStamp(assignItem.Deadline);
          }
          else if (assignItem.Role == WorkflowRoles.Reviewer1)
          {
            docinfo.WorkflowInfo.BasicWorkflowInfo.Reviewer1Name = assignItem.MemberNames.Single();
            docinfo.WorkflowInfo.BasicWorkflowInfo.Reviewer1Deadline = new TimeStamp(assignItem.Deadline);
          }
          else if (assignItem.Role == WorkflowRoles.Reviewer2)
          {
            docinfo.WorkflowInfo.BasicWorkflowInfo.Reviewer2Name = assignItem.MemberNames.Single();
            docinfo.WorkflowInfo.BasicWorkflowInfo.Reviewer2Deadline = new TimeStamp(assignItem.Deadline);
          }  
        }
        else if (assignItem.AssignmentType == AutoAssignmentTypes.Unassign)
        {
          if (assignItem.Role == WorkflowRoles.Translator)
          {
            docinfo.WorkflowInfo.BasicWorkflowInfo.TranslatorName = null;
          }
          else if (assignItem.Role == WorkflowRoles.Reviewer1)
          {
            docinfo.WorkflowInfo.BasicWorkflowInfo.Reviewer1Name = null;
          }
          else if (assignItem.Role == WorkflowRoles.Reviewer2)
          {
            docinfo.WorkflowInfo.BasicWorkflowInfo.Reviewer2Name = null;
          }  
        }
        else
        {
          // Only SimpleAssign and Unassign are handled; any other assignment type stops the loop
          // here.
          throw new ApplicationException("unexpected assign");
        }

        context.ProjectDocument.StorageService.SaveDocumentWorkflowInfo(docinfo.DocumentInfo, docinfo.WorkflowInfo);
      }

      // This is a deferred query, evaluated once by Any and again by Select below.
      var problems = aassignresult.Warnings.Where(a => a.Warning == AssignmentWarning.Warnings.NoSuitableAsignee);

      string problemNoSuitableTranslator = RentaZoResourceManager.Instance.GetString("AutomatedAction.BusinessError.AutoAssign_NoSuitableTranslator");
      string problemNoSuitableReviewer1 = RentaZoResourceManager.Instance.GetString("AutomatedAction.BusinessError.AutoAssign_NoSuitableReviewer1");
      string problemNoSuitableReviewer2 = RentaZoResourceManager.Instance.GetString("AutomatedAction.BusinessError.AutoAssign_NoSuitableReviewer2");

      // Success means there is no no-suitable-assignee warning; other warning kinds do not affect
      // it. Any role other than Translator or Reviewer1 gets the Reviewer2 message, so a Reviewer1
      // warning yields the Reviewer1 text and every remaining role yields the Reviewer2 text.
      return new ClientAutomatedActionResult(!problems.Any(), null, context.DocumentGuids.Count,
        problems.Select(uad => new ClientAutomatedActionResult.FailedItemDescriptor(uad.DocumentName, uad.LanguageCode,
          uad.Role == WorkflowRoles.Translator ? problemNoSuitableTranslator : uad.Role == WorkflowRoles.Reviewer1 ? problemNoSuitableReviewer1 : problemNoSuitableReviewer2)));
    }
  }
}
