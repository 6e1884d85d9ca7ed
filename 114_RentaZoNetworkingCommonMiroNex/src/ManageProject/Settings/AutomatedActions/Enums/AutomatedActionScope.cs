/*
 * Data contract enum for whether an automated action covers the project, the default at 0, or its
 * documents.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.AutomatedActions.Enums
{
    [DataContract]
    public enum AutomatedActionScope
    {
        [EnumMember]
        Project = 0,
        [EnumMember]
        Documents = 1
    }
}
