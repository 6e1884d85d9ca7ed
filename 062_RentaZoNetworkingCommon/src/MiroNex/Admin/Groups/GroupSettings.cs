/*
 * Holds the four writable group flags that UpdateGroupSettings sends, matching GroupDetailedInfo's
 * settings fields except that the discussion flag is named MembersExcludedFromDiscussions.
 */
namespace RentaZo.Networking.Common.MiroNex.Admin.Groups
{
    using System.Runtime.Serialization;

    

    [DataContract]
    public class GroupSettings
    {
        [DataMember]
        public bool MembersExcludedFromDiscussions;

        [DataMember]
        public bool MembersCanStartProjects;

        [DataMember]
        public bool CanBatchDeleteResources;

        [DataMember]
        public bool OnlyTemplateBasedProjectsCanBeStartedByMembers;
    }
}
