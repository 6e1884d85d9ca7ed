/*
 * Kinds of group, ending with Everyone and UserCreated. Members are serialized by name; their
 * numbers run 0 to 11 in declaration order, so inserting one shifts those after it.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Admin.Users.Enums
{
    [DataContract]
    public enum GroupType
    {
        [EnumMember]
        Administrators,
        [EnumMember]
        ProjectManagers,
        [EnumMember]
        Translators,
        [EnumMember]
        Terminologists,
        [EnumMember]
        MiroNexExternalUsers,
        [EnumMember]
        Publishers,
        [EnumMember]
        WebTransPriority,
        [EnumMember]
        LanguageTerminalVendors,
        [EnumMember]
        PluginUserWithLookupRights,
        [EnumMember]
        PluginUserWithUpdateRights,
        [EnumMember]
        Everyone,
        [EnumMember]
        UserCreated
    }
}
