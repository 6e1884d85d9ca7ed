/*
 * Models the two ways a new deadline can be given: a fixed date, or keeping the current deadline
 * together with a date used for new assignments. AssignmentChange handles only these two
 * subclasses and throws on any other.
 */
using System;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Translations
{
    [DataContract]
    [KnownType(typeof(FixedDeadline))]
    [KnownType(typeof(KeepCurrentDeadline))]
    public abstract class DeadlineChange
    {
    }

    [DataContract]
    public class FixedDeadline : DeadlineChange
    {
        [DataMember]
        public readonly DateTime Deadline;

        public FixedDeadline(DateTime deadline)
        {
            Deadline = deadline;
        }
    }

    [DataContract]
    public class KeepCurrentDeadline : DeadlineChange
    {
        [DataMember]
        public readonly DateTime DeadlineForNewAssignments;

        public KeepCurrentDeadline(DateTime deadlineForNewAssignments)
        {
            DeadlineForNewAssignments = deadlineForNewAssignments;
        }
    }
}
