/*
 * Holds four writable e-mail switches for a subvendor group: distribution, deadline change,
 * assignment to the group and taking work from it.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.Communication
{
    [DataContract]
    public class SubvendorGroupEmails
    {
        [DataMember] public bool Distribution = true;
        [DataMember] public bool DeadlineChanged = true;
        [DataMember] public bool GroupAssignedTo = true;
        [DataMember] public bool GroupTakenFrom = true;

        /// <summary>
        /// Assigns every field from its arguments, replacing the true initial values.
        /// </summary>
        public SubvendorGroupEmails(bool distribution, bool deadlineChanged, bool groupAssignedTo, bool groupTakenFrom)
        {
            Distribution = distribution;
            DeadlineChanged = deadlineChanged;
            GroupAssignedTo = groupAssignedTo;
            GroupTakenFrom = groupTakenFrom;
        }
    }
}
