/*
 * Summary of a group as returned by ListGroups: every field is readonly, and unlike
 * GroupDetailedInfo it carries a MemberCount instead of member ids and none of the member settings
 * flags.
 */
namespace RentaZo.Networking.Common.MiroNex.Admin.Groups
{
    using System;
    using System.Runtime.Serialization;
    using Users;
    using Common;

    

    [DataContract]
    public class GroupInfo
    {
        [DataMember]
        public readonly Guid Id;

        [DataMember]
        public readonly string Name;

        [DataMember]
        public readonly string Description;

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
        public readonly Common.LanguagePair[] LanguagePairs;

        [DataMember]
        public readonly int MemberCount;

        /// <summary>
        /// Every argument is stored unchecked, so a null name or language-pair array reaches the
        /// client as is, and memberCount is not tied to the length of any array.
        /// </summary>
        public GroupInfo(Guid id, string name, string description, bool isBuiltIn, bool isSubVendor, bool isDeleted, bool isDisabled, OriginType originType,
            Common.LanguagePair[] languagePairs, int memberCount)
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
            MemberCount = memberCount;
        }
    }
}
