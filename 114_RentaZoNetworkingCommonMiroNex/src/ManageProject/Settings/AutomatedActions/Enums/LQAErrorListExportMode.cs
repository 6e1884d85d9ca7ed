/*
 * Data contract enum choosing the export format of an LQA error list: Excel at 0, the default, or
 * Html.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.AutomatedActions.Enums
{
    [DataContract]
    public enum LQAErrorListExportMode
    {
        [EnumMember]
        Excel = 0,
        [EnumMember]
        Html = 1,
    }
}
