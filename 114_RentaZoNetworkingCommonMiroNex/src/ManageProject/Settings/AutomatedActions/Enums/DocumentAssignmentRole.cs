/*
 * Data contract enum of document assignment roles. Translator is 0, so an unset field reads as
 * Translator, not as NotDefined at 4.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.AutomatedActions.Enums
{
    [DataContract]
    public enum DocumentAssignmentRole
    {
        [EnumMember]
        Translator = 0,

        [EnumMember]
        Reviewer1 = 1,

        [EnumMember]
        Reviewer2 = 2,

        [EnumMember]
        ProjectManager = 3,

        [EnumMember]
        NotDefined = 4,
    }
}
