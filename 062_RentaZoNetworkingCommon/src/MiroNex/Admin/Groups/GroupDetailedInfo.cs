/*
 * Full description of one group. Identity, origin and state fields are readonly, while the name,
 * description, language pairs, member flags, member ids and assigned group ids are writable
 * fields. The writable fields line up with the group service's partial updates, which send
 * GroupProperties, GroupSettings, GroupLanguages, GroupMemberships or assigned groups separately.
 */
using System;
using System.Runtime.Serialization;
using RentaZo.Networking.Common.MiroNex.Admin.Users;
using RentaZo.Networking.Common.MiroNex.Common;

namespace RentaZo.Networking.Common.MiroNex.Admin.Groups
{

    [DataContract]
    public class GroupDetailedInfo
    {
        [DataMember]
        public readonly Guid Id;

        /// <summary>
        /// Writable, like every non-readonly field here, so a client can edit the object in place;
        /// Name and Description correspond to GroupProperties.
        /// </summary>
        [DataMember]
        public string Name;

        [DataMember]
        public string Description;

        [DataMember]
        public readonly bool IsBuiltIn;

        [DataMember]
        public readonly bool IsSubVendor;

        [DataMember]
        public readonly bool IsDeleted;

        [DataMember]
        public readonly bool IsDisabled;

        [DataMember]
        public readonly OriginType OriginType;

        [DataMember]
        public Common.LanguagePair[] LanguagePairs;

        [DataMember]
        public bool OnlyTemplateBasedProjectsCanBeStartedByMembers;

        [DataMember]
        public bool MembersCanStartProjects;

        /// <summary>
        /// Serialized under this exact spelling because DataMember sets no Name; GroupSettings
        /// carries a similarly named flag under a different name, so values are copied between them
        /// by hand.
        /// </summary>
        [DataMember]
        public bool MembersAreExlcudedFromDiscussions;

        /// <summary>
        /// Member ids and, below, assigned group ids are held by reference; nothing here rejects
        /// null, empty or duplicate ids.
        /// </summary>
        [DataMember]
        public Guid[] Members;

        [DataMember]
        public Guid[] AssignedGroups;

        [DataMember]
        public bool CanBatchDeleteResources;

        public GroupDetailedInfo(Guid id, string name, string description, bool isBuiltIn, bool isSubVendor, bool isDeleted, bool isDisabled, OriginType originType, 
            Common.LanguagePair[] languagePairs, bool onlyTemplateBasedProjectsCanBeStartedByMembers, bool membersCanStartProjects, bool membersAreExlcudedFromDiscussions, 
            Guid[] members, Guid[] assignedGroups, bool canBatchDeleteResources)
        {
            Id = id;
            Name = name;
            Description = description;
            IsBuiltIn = isBuiltIn;
            IsSubVendor = isSubVendor;
            IsDeleted = isDeleted;
            IsDisabled = isDisabled;
            OriginType = originType;
            LanguagePairs = languagePairs;
            OnlyTemplateBasedProjectsCanBeStartedByMembers = onlyTemplateBasedProjectsCanBeStartedByMembers;
            MembersCanStartProjects = membersCanStartProjects;
            MembersAreExlcudedFromDiscussions = membersAreExlcudedFromDiscussions;
            Members = members;
            AssignedGroups = assignedGroups;
            CanBatchDeleteResources = canBatchDeleteResources;
        }
    }
}
