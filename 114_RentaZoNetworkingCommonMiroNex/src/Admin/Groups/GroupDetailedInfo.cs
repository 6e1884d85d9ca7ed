/*
 * Describes one group in full: identity, name, description, status and origin flags, language
 * pairs, member permission settings, member ids, assigned group ids and a batch delete flag. The
 * constructor is the only place where every value is set together, and it stores each argument
 * unchanged, keeping arrays by reference. Every member is marked for serialization.
 */
using System;
using System.Runtime.Serialization;
using RentaZo.Networking.Common.MiroNex.Admin.Users.Enums;
using RentaZo.Networking.Common.MiroNex.Common;

namespace RentaZo.Networking.Common.MiroNex.Admin.Groups
{
    [DataContract]
    public class GroupDetailedInfo
    {
        /// <summary>
        /// Id is a readonly field rather than a property, so code cannot reassign it after
        /// construction; it is the only member of this class in that form.
        /// </summary>
        [DataMember]
        public readonly Guid Id;

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string Description { get; set; }

        /// <summary>
        /// The built-in, sub-vendor, deleted, disabled and origin values have private setters, so
        /// outside code can read but not change them, while name, description, language pairs, the
        /// member settings and both id lists stay publicly settable.
        /// </summary>
        [DataMember]
        public bool IsBuiltIn { get; private set; }

        [DataMember]
        public bool IsSubVendor { get; private set; }

        [DataMember]
        public bool IsDeleted { get; private set; }

        [DataMember]
        public bool IsDisabled { get; private set; }

        [DataMember]
        public OriginType OriginType { get; private set; }

        [DataMember]
        public LanguagePair[] LanguagePairs { get; set; }

        [DataMember]
        public bool OnlyTemplateBasedProjectsCanBeStartedByMembers { get; set; }

        [DataMember]
        public bool MembersCanStartProjects { get; set; }

        /// <summary>
        /// The serialized member name follows this property's spelling, which differs from
        /// GroupSettings.MembersExcludedFromDiscussions, so the two values travel under different
        /// names.
        /// </summary>
        [DataMember]
        public bool MembersAreExlcudedFromDiscussions { get; set; }

        [DataMember]
        public Guid[] Members { get; set; }

        [DataMember]
        public Guid[] AssignedGroups { get; set; }

        [DataMember]
        public bool CanBatchDeleteResources { get; set; }

        public GroupDetailedInfo(Guid id, string name, string description, bool isBuiltIn, bool isSubVendor,
            bool isDeleted, bool isDisabled,
            OriginType originType, LanguagePair[] languagePairs,
            bool onlyTemplateBasedProjectsCanBeStartedByMembers,
            bool membersCanStartProjects, bool membersAreExlcudedFromDiscussions,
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
