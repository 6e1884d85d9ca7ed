using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.AutomatedActions.Enums
{
    /// <summary>
    /// Represents the TargetMode values of plugin command resource
    /// </summary>
    [DataContract]
    public enum TBExportMode
    {
        /// <summary>
        /// Zero selects CSV for an unset export mode.
        /// </summary>
        [EnumMember]
        CSV = 0,
        [EnumMember]
        MultiTermXML = 1,
        [EnumMember]
        XLSX = 2
    }
}
