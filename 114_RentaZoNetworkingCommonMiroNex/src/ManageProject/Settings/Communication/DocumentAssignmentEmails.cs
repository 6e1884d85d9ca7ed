/*
 * Per-event switches for mail sent while documents are assigned and worked on, one flag per event.
 * Each property starts as true, but the constructor assigns every one from its argument, so a
 * caller who wants an event mailed must pass true.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.Communication
{
    [DataContract]
    public class DocumentAssignmentEmails
    {
        [DataMember]
        public bool Distribution { get; set; } = true;

        [DataMember]
        public bool UserAssignedTo { get; set; } = true;

        [DataMember]
        public bool UserTakenFrom { get; set; } = true;

        [DataMember]
        public bool WorkForward { get; set; } = true;

        [DataMember]
        public bool DeadlineChanged { get; set; } = true;

        [DataMember]
        public bool WorkReturn { get; set; } = true;

        [DataMember]
        public bool WorkflowStatusChanged { get; set; } = true;

        [DataMember]
        public bool UpcomingDeadline { get; set; } = true;

        [DataMember]
        public bool MissedDeadline { get; set; } = true;

        /// <summary>
        /// Unlike the other flags, the two package flags are nullable, so null can be stored and
        /// serialized for them as well as true and false.
        /// </summary>
        [DataMember]
        public bool? PackageCreated { get; set; } = true;

        [DataMember]
        public bool? PackageContentChanged { get; set; } = true;

        /// <summary>
        /// All parameters are positional bools, so swapping two still compiles; keep their order
        /// matched to the assignments below.
        /// </summary>
        public DocumentAssignmentEmails(bool distribution, bool userAssignedTo, bool userTakenFrom, bool workForward,
            bool deadlineChanged, bool workReturn, bool workflowStatusChanged, bool upcomingDeadline,
            bool missedDeadline, bool? packageCreated, bool? packageContentChanged)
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
