/*
 * Carries four group settings flags as settable booleans; GroupDetailedInfo holds the same flags,
 * but names discussion exclusion differently, so that one serializes under another name.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Admin.Groups
{
    [DataContract]
    public class GroupSettings
    {
        [DataMember]
        public bool MembersExcludedFromDiscussions { get; set; }

        [DataMember]
        public bool MembersCanStartProjects { get; set; }

        [DataMember]
        public bool CanBatchDeleteResources { get; set; }

        [DataMember]
        public bool OnlyTemplateBasedProjectsCanBeStartedByMembers { get; set; }
    }
}
