using System;

namespace RentaZo.Networking.Common.ServerProject
{
    /// <summary>
    /// The workflow state of a document or division: its status, assignments and subvendor tasks.
    /// </summary>
    [Serializable]
    public class DocumentWorkflowInfo2
    {
        public ushort WorkflowStatus { get; set; }
        public readonly DocumentAssignmentInfoCollection2 Assignments;
        public readonly SubvendorTaskCollection SubvendorTasks;

        public DocumentWorkflowInfo2(DocumentAssignmentInfoCollection2 assignments, SubvendorTaskCollection subvendorTasks)
        {
            Assignments = assignments;
            SubvendorTasks = subvendorTasks;
        }
    }
}
