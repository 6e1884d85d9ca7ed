/*
 * Defines the document and assignment records used for user tasks, plus helpers over them.
 * CalculateStartTimes chains roles per document: a role 2000 assignment starts when role 1000 is
 * due. A role 3000 assignment starts when role 2000 is due, or when role 1000 is due if there is
 * no role 2000. The status helpers decide whether a workflow status counts as not started or, for
 * a given role, as delivered.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RentaZo.TranslationEnvironment;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.CoreStructures;

namespace RentaZo.Project.ProjectOperations.UserTasks {
    public class DocItem{
        public readonly ushort WorkflowStatus;
        public readonly string TargetLang;
        public readonly SegmentCounts Counts;
        public readonly DocumentAnalyzedSize WeightedCounts;

        public DocItem(ushort workflowStatus, string targetLang, DocumentAnalyzedSize w, SegmentCounts p) {
            this.WorkflowStatus = workflowStatus;
            this.TargetLang = targetLang;
            this.WeightedCounts = w;
            this.Counts = p;
        }
    }

    public class AssignmentItem{
        public readonly Guid UserId;
        public readonly string UserName;
        public readonly Guid DocumentOrSliceGuid;
        public readonly ushort Role;
        public readonly DateTime Deadline;
        /// <summary>
        /// Not readonly, so CalculateStartTimes can overwrite it; the constructor sets it to
        /// spStart.
        /// </summary>
        public DateTime StartTime;
        public readonly Guid SpGuid;
        public readonly string SpName;
        public readonly DateTime SpStart;

        public AssignmentItem(Guid userId, string userName, Guid documentOrSliceGuid, ushort role, DateTime deadline, Guid spGuid, string spName, DateTime spStart){
            this.UserId = userId;
            this.UserName = userName;
            this.DocumentOrSliceGuid = documentOrSliceGuid;
            this.Role = role;
            this.Deadline = deadline;
            this.SpGuid = spGuid;
            this.SpName = spName;
            this.SpStart = spStart;
            StartTime = spStart;
        }
    }

    public class UserTasksHelper {
        /// <summary>
        /// The sequence is enumerated twice and its items are changed in place, so it must yield
        /// the same objects each time, as a list does.
        /// </summary>
        public static void CalculateStartTimes(IEnumerable<AssignmentItem> assignments) {
            // Keys are (document, role) for roles below 3000; if a key occurs more than once, the
            // deadline of the first item wins.
            Dictionary<Tuple<Guid,ushort>, DateTime> FinishTimes = assignments.Where(x => x.Role < 3000).GroupBy(x=>new { x.DocumentOrSliceGuid, x.Role }).ToDictionary(x=> Tuple.Create(x.Key.DocumentOrSliceGuid, x.Key.Role), x => x.FirstOrDefault().Deadline);
            foreach (var item in assignments) {
                DateTime SomeTime;
                // Example: for a document with role 1000 due at T1, a role 2000 item gets start
                // T1; with no role 1000 entry, it keeps spStart.
                if (item.Role == 2000 && FinishTimes.TryGetValue(Tuple.Create(item.DocumentOrSliceGuid, (ushort)1000), out SomeTime)) {
                    item.StartTime = SomeTime;
                } else if (item.Role == 3000){
                    // Role 3000 prefers the role 2000 deadline and falls back to role 1000; with
                    // neither, StartTime stays unchanged, as it does for every other role.
                    if(FinishTimes.TryGetValue(Tuple.Create(item.DocumentOrSliceGuid, (ushort)2000), out SomeTime)){
                        item.StartTime = SomeTime;
                    } else if(FinishTimes.TryGetValue(Tuple.Create(item.DocumentOrSliceGuid, (ushort)1000), out SomeTime)){
                        item.StartTime = SomeTime;
                    }
                }
            }
        }

        public static bool isDocStatusNotStarted(ushort workflowStatus){
            return workflowStatus == RentaZo.MTInterfaces.MWWorkflowStatus.Undefined || workflowStatus == RentaZo.MTInterfaces.MWWorkflowStatus.ReadyForTranslation;
        }

        public static bool isDocStatusIsDelivered(ushort workflowStatus, ushort assignmentRole) {
            return WorkflowStatusHelper.IsUserFinishedWithDocumentBasedOnWorkflowStatus(workflowStatus, assignmentRole);
        }
    }
}
