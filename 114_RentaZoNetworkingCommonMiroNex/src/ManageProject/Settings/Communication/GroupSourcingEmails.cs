/*
 * Per-event switches for mail in group sourcing, covering distribution, assignment, delivery,
 * return and workflow status changes. The constructor's arguments replace the true initializers,
 * and the public setters allow later changes.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.Communication
{
    [DataContract]
    public class GroupSourcingEmails
    {
        [DataMember]
        public bool Distribution { get; set; } = true;

        [DataMember]
        public bool UserAssignedTo { get; set; } = true;

        [DataMember]
        public bool UserTakenFrom { get; set; } = true;

        /// <summary>
        /// UserDeliver and AllUserDeliver are independent flags, so mail on one user's delivery and
        /// mail on delivery by all users are set separately.
        /// </summary>
        [DataMember]
        public bool UserDeliver { get; set; } = true;

        [DataMember]
        public bool AllUserDeliver { get; set; } = true;

        [DataMember]
        public bool WorkReturn { get; set; } = true;

        [DataMember]
        public bool WorkflowStatusChanged { get; set; } = true;

        public GroupSourcingEmails(bool distribution, bool userAssignedTo, bool userTakenFrom, bool userDeliver,
            bool allUserDeliver, bool workReturn, bool workflowStatusChanged)
        {
            Distribution = distribution;
            UserAssignedTo = userAssignedTo;
            UserTakenFrom = userTakenFrom;
            UserDeliver = userDeliver;
            AllUserDeliver = allUserDeliver;
            WorkReturn = workReturn;
            WorkflowStatusChanged = workflowStatusChanged;
        }
    }
}
