/*
 * Minimal immutable reference to a group, holding id, name, description, origin and built-in flag,
 * used in GroupCreationData to offer possible worker groups.
 */
namespace RentaZo.Networking.Common.MiroNex.Admin.Groups
{
    using System;
    using System.Runtime.Serialization;
    using Users;

    

    [DataContract]
    public class GroupInfoSlim
    {
        [DataMember]
        public readonly Guid Id;

        [DataMember]
        public readonly string Name;

        [DataMember]
        public readonly string Description;

        [DataMember]
        public readonly OriginType OriginType;

        /// <summary>
        /// Spelled IsBuiltin here but IsBuiltIn in GroupInfo, so the serialized names differ too.
        /// </summary>
        [DataMember]
        public readonly bool IsBuiltin;

        public GroupInfoSlim(Guid id, string name, string description, OriginType originType, bool isBuiltin)
        {
            Id = id;
            Name = name;
            Description = description;
            OriginType = originType;
            IsBuiltin = isBuiltin;
        }
    }
}
