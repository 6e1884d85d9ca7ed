/*
 * Immutable request body for AddGroup describing a group to create: name, description, subvendor
 * flag, language pairs, member settings flags, initial member ids and assigned group ids. It has
 * no id, built-in, deleted, disabled or origin fields, so the caller cannot set them.
 */
using System;
using System.Runtime.Serialization;
using RentaZo.Networking.Common.MiroNex.Common;

namespace RentaZo.Networking.Common.MiroNex.Admin.Groups
{

    [DataContract]
    public class NewGroupInfo
    {

        [DataMember]
        public readonly string Name;

        [DataMember]
        public readonly string Description;

        [DataMember]
        public readonly bool IsSubVendor;

        [DataMember]
        public readonly LanguagePair[] LanguagePairs;

        [DataMember]
        public readonly bool MembersCanStartProjects;

        [DataMember]
        public readonly bool OnlyTemplateBasedProjectsCanBeStartedByMembers;

        [DataMember]
        public readonly bool MembersAreExlcudedFromDiscussions;

        /// <summary>
        /// Named MemberIds and AssignedGroupIds here but Members and AssignedGroups in
        /// GroupDetailedInfo, which matters when mapping one onto the other.
        /// </summary>
        [DataMember]
        public readonly Guid[] MemberIds;

        [DataMember]
        public readonly Guid[] AssignedGroupIds;

        [DataMember]
        public readonly bool CanBatchDeleteResources;

        /// <summary>
        /// Parameter order differs from field order: onlyTemplateBasedProjectsCanBeStartedByMembers
        /// comes before membersCanStartProjects, while the fields declare MembersCanStartProjects
        /// first, so positional callers must follow the parameter list.
        /// </summary>
        public NewGroupInfo(string name, string description, bool isSubVendor, LanguagePair[] languagePairs, 
            bool onlyTemplateBasedProjectsCanBeStartedByMembers, bool membersCanStartProjects, bool membersAreExlcudedFromDiscussions, 
            Guid[] memberIds, Guid[] assignedGroupIds, bool canBatchDeleteResources)
        {
            Name = name;
            Description = description;
            IsSubVendor = isSubVendor;
            LanguagePairs = languagePairs;
            OnlyTemplateBasedProjectsCanBeStartedByMembers = onlyTemplateBasedProjectsCanBeStartedByMembers;
            MembersCanStartProjects = membersCanStartProjects;
            MembersAreExlcudedFromDiscussions = membersAreExlcudedFromDiscussions;
            MemberIds = memberIds;
            AssignedGroupIds = assignedGroupIds;
            CanBatchDeleteResources = canBatchDeleteResources;
        }
    }
}
