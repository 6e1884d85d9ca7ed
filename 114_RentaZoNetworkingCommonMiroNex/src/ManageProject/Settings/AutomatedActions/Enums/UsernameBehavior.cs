/*
 * Data contract enum choosing between the project default username, at 0, and the name stored with
 * each row.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.AutomatedActions.Enums
{
    [DataContract]
    public enum UsernameBehavior
    {
        [EnumMember]
        UseProjectDefault = 0,
        [EnumMember]
        UseNameStoredWithRow = 1,
    }
}
