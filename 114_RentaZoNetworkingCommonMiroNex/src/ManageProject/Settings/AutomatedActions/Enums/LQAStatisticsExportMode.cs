using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.AutomatedActions.Enums
{
    /// <summary>
    /// Defines possible export mode values for LQA Statistics
    /// </summary>
    [DataContract]
    public enum LQAStatisticsExportMode
    {
        /// <summary>
        /// Unlike LQAErrorListExportMode, Html is zero here, so the defaults differ.
        /// </summary>
        [EnumMember]
        Html = 0,
        [EnumMember]
        CSV = 1
    }
}
