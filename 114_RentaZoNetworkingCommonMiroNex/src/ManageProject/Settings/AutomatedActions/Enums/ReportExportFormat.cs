/*
 * Data contract enum choosing report output as Csv, the default at 0, or Html.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.AutomatedActions.Enums
{
    [DataContract]
    public enum ReportExportFormat
    {
        [EnumMember]
        Csv = 0,

        [EnumMember]
        Html = 1,
    }
}
