/*
 * Builds the client view of one document division from the server's division record. It adds the
 * division's row range to the workflow, assignment and progress fields inherited from
 * DocAndDivisionBase.
 */
using System;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Translations
{
    [DataContract]
    public class DivisionInfo : DocAndDivisionBase
    {
        [DataMember]
        public readonly int FirstRowIndex;

        [DataMember]
        public readonly int LastRowIndex;

        public DivisionInfo(ServerProject.DocDivisionInfo2 division)
        {
            var info = division.WorkflowInfo;
            FirstRowIndex = division.DynamicInfo.FirstRowIndex;
            LastRowIndex = division.DynamicInfo.LastRowIndex;
            Id = division.DivisionGuid;
            WorkflowStatus = (WorkflowStatus)info.WorkflowStatus;
            AvailableWorkflowStatuses = getAvailableWorkflowStatuses(division.WorkflowInfo);
            // Each of the three role fields is read from the same assignment collection under a
            // different role key.
            TrAssignment = convertRoleAssignments(info.Assignments, 1000);
            R1Assignment = convertRoleAssignments(info.Assignments, 2000);
            R2Assignment = convertRoleAssignments(info.Assignments, 3000);
            Progress = new DocumentProgressInfo(division.SegmentStatistics);
        }
    }
}
