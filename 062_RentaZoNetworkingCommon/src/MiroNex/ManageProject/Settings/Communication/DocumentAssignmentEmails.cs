/*
 * Holds per-event switches for emails about document assignment work, from distribution and
 * reassignment through deadlines, workflow status and packages. Nine fields are plain bool and two
 * are bool?, so only the two package events can hold null as well as true and false. The single
 * constructor sets all eleven fields in declaration order.
 */
using System.Runtime.Serialization;
using RentaZo.Networking.Common.MiroNex.ManageProject.Settings.Communication;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.Communication
{
    [DataContract]
    public class DocumentAssignmentEmails
    {
        [DataMember]
        public bool Distribution = true;
        [DataMember]
        public bool UserAssignedTo = true;
        [DataMember]
        public bool UserTakenFrom = true;
        [DataMember]
        public bool WorkForward = true;
        [DataMember]
        public bool DeadlineChanged = true;
        [DataMember]
        public bool WorkReturn = true;
        [DataMember]
        public bool WorkflowStatusChanged = true;
        [DataMember]
        public bool UpcomingDeadline = true;
        [DataMember]
        public bool MissedDeadline = true;
        [DataMember]
        public bool? PackageCreated = true;
        [DataMember]
        public bool? PackageContentChanged = true;
        /// <summary>
        /// Every field's true initializer is overwritten here, so callers must pass all eleven
        /// values. With nine bool parameters in a row, a misordered call compiles, for example
        /// swapping workForward and deadlineChanged, and silently exchanges those two emails.
        /// </summary>
        public DocumentAssignmentEmails(bool distribution, bool userAssignedTo, bool userTakenFrom, bool workForward, bool deadlineChanged, bool workReturn, bool workflowStatusChanged, bool upcomingDeadline, bool missedDeadline, bool? packageCreated, bool? packageContentChanged)
        {
            Distribution = distribution;
            UserAssignedTo = userAssignedTo;
            UserTakenFrom = userTakenFrom;
            WorkForward = workForward;
            DeadlineChanged = deadlineChanged;
            WorkReturn = workReturn;
            WorkflowStatusChanged = workflowStatusChanged;
            UpcomingDeadline = upcomingDeadline;
            MissedDeadline = missedDeadline;
            PackageCreated = packageCreated;
            PackageContentChanged = packageContentChanged;
        }
    }
}
