/*
 * Lists the group categories with explicit values from 0 for Administrators to 11 for UserCreated.
 * Only EnumMember-marked values can be serialized, so a new category needs the attribute as well
 * as its own number.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Admin.Users
{
    [DataContract]
    public enum GroupType
    {
        [EnumMember]
        Administrators = 0,
        [EnumMember]
        ProjectManagers = 1,
        [EnumMember]
        Translators = 2,
        [EnumMember]
        Terminologists = 3,
        [EnumMember]
        MiroNexExternalUsers = 4,
        [EnumMember]
        Publishers = 5,
        [EnumMember]
        WebTransPriority = 6,
        [EnumMember]
        LanguageTerminalVendors = 7,
        [EnumMember]
        PluginUserWithLookupRights = 8,
        [EnumMember]
        PluginUserWithUpdateRights = 9,
        [EnumMember]
        Everyone = 10,
        [EnumMember]
        UserCreated = 11
    }
}
