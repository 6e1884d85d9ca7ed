/*
 * Holds seven writable e-mail switches for group sourcing: distribution, assignment to a user,
 * taking work from a user, a user's delivery, delivery by all users, work return and workflow
 * status change.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.Communication
{
    [DataContract]
    public class GroupSourcingEmails
    {
        /// <summary>
        /// Each field starts as true, but the constructor assigns all seven from its arguments, so
        /// a constructed instance holds exactly the values passed; unlike the readonly action
        /// settings, the fields stay writable afterwards.
        /// </summary>
        [DataMember] public bool Distribution = true;
        [DataMember] public bool UserAssignedTo = true;
        [DataMember] public bool UserTakenFrom = true;
        [DataMember] public bool UserDeliver = true;
        [DataMember] public bool AllUserDeliver = true;
        [DataMember] public bool WorkReturn = true;
        [DataMember] public bool WorkflowStatusChanged = true;

        public GroupSourcingEmails(bool distribution, bool userAssignedTo, bool userTakenFrom, bool userDeliver, bool allUserDeliver, bool workReturn, bool workflowStatusChanged)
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
