using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.AutomatedActions.Enums
{
    /// <summary>
    /// Defines possible group mode values for LQA Statistics
    /// </summary>
    [DataContract]
    public enum LQAStatisticsGroupMode
    {
        /// <summary>
        /// Groups the statistics by category or severity, or gives full details.
        /// </summary>
        [EnumMember]
        Categories = 0,
        [EnumMember]
        Severities = 1,
        [EnumMember]
        FullDetails = 2
    }
}
