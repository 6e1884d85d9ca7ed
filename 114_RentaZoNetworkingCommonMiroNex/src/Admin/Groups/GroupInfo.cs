/*
 * A read-only summary of a group for listing: id, name, description, built-in, sub-vendor, deleted
 * and disabled flags, origin, language pairs and a member count. Every property has a private
 * setter, so the constructor is the only code path that fills them, and it copies each argument
 * straight across without checks.
 */
using System;
using System.Runtime.Serialization;
using RentaZo.Networking.Common.MiroNex.Admin.Users.Enums;
using RentaZo.Networking.Common.MiroNex.Common;

namespace RentaZo.Networking.Common.MiroNex.Admin.Groups
{
    [DataContract]
    public class GroupInfo
    {
        [DataMember]
        public Guid Id { get; private set; }

        [DataMember]
        public string Name { get; private set; }

        [DataMember]
        public string Description { get; private set; }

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
        public LanguagePair[] LanguagePairs { get; private set; }

        /// <summary>
        /// Holds a count instead of the member id array that GroupDetailedInfo carries; the
        /// constructor stores the number as given, including zero or a negative value.
        /// </summary>
        [DataMember]
        public int MemberCount { get; private set; }

        public GroupInfo(Guid id, string name, string description, bool isBuiltIn, bool isSubVendor, bool isDeleted,
            bool isDisabled,
            OriginType originType, LanguagePair[] languagePairs, int memberCount)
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
