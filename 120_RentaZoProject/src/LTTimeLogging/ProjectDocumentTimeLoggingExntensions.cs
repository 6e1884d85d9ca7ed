/*
 * Answers two questions about the current user's time-based assignments on one translation:
 * whether there is more than one, and which role code to log under. With one assignment its
 * activity decides; with several, the document's workflow status and TimeLoggingRoleCalculator
 * choose among the roles held.
 */
using System;
using System.Linq;
using RentaZo.Project.LogicAndData.LanguageTerminal.LocalCopy;

namespace RentaZo.Project.LTTimeLogging
{
    public static class ProjectDocumentTimeLoggingExntensions
    {
        public static bool IsTranslationMultiAssignedToUser(this ProjectDocument projectDocument, Guid translationGuid)
        {
            var assignmentCount = projectDocument.GetTimeBasedAssignments()
                .Where((da) => da.DocumentId == translationGuid)
                .Count();

            return assignmentCount > 1;
        }

        public static ushort UserLoggingRoleForTranslation(this ProjectDocument projectDocument, Guid translationGuid)
        {
            var timeBasedAssignments = projectDocument.GetTimeBasedAssignments();
            var assignments = timeBasedAssignments.Where((da) => da.DocumentId == translationGuid);
            if (assignments.Count() == 1)
            {
                return (assignments.Single().Activity.ToRole());
            }
            else if (assignments.Count() > 1)
            {
                var docInfo = projectDocument.GetTranslationDocumentOrViewInfo(translationGuid);
                var workflowStatus = docInfo.WorkflowStatus;
                var roles = assignments.Select(da => da.Activity.ToRole());
                var isThereReviewer2 = roles.Any((role) => role == 3000);
                var isThereReviewer1 = roles.Any((role) => role == 2000);
                var isThereTranslator = roles.Any((role) => role == 1000);
                // Status at or above 4000 counts as review 1 started and at or above 6000 as
                // review 2 started. For example, a Translator and Reviewer1 on a document at
                // status 5000 gets roles 1000 and 2000, with review 1 started but not review 2, so
                // the calculator returns 2000; at status 3000 it returns 1000.
                var isReviewing1 = workflowStatus >= 4000;
                var isReviewing2 = workflowStatus >= 6000;
                return TimeLoggingRoleCalculator.CalculateFromWorkflow(
                    isThereTranslator,
                    isThereReviewer1,
                    isThereReviewer2,
                    isReviewing1,
                    isReviewing2);
            }
            else
            {
                throw new InvalidOperationException("There is no time based assignment for this document, cannot log time!");
            }
        }
    }
}
