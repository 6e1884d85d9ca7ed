/*
 * Four switches for mail about subvendor groups: distribution, deadline changes, and a group being
 * assigned to or taken from work. The constructor sets each one from its argument, overriding the
 * true initializers.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.Communication
{
    [DataContract]
    public class SubvendorGroupEmails
    {
        [DataMember]
        public bool Distribution { get; set; } = true;

        [DataMember]
        public bool DeadlineChanged { get; set; } = true;

        [DataMember]
        public bool GroupAssignedTo { get; set; } = true;

        [DataMember]
        public bool GroupTakenFrom { get; set; } = true;

        public SubvendorGroupEmails(bool distribution, bool deadlineChanged, bool groupAssignedTo, bool groupTakenFrom)
        {
            Distribution = distribution;
            DeadlineChanged = deadlineChanged;
            GroupAssignedTo = groupAssignedTo;
            GroupTakenFrom = groupTakenFrom;
        }
    }
}
