using System;

namespace RentaZo.Networking.Common.WebTrans
{
    /// <summary>The workflow state of a document or division: status, deadlines and the users assigned to each role.</summary>
    [Serializable]
    public class DocumentWorkflowData
    {
        public int WorkflowStatus;
        public DateTime Deadline;
        public string AssignedTranslatorNames;
        public DateTime TranslatorDeadline;
        public string AssignedReviewer1Names;
        public DateTime Reviewer1Deadline;
        public string AssignedReviewer2Names;
        public DateTime Reviewer2Deadline;
        public bool CanEdit;
    }
}
