using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Admin.Security
{
    /// <summary>
    /// Levels are cumulative: each includes everything below it, so a comparison such as level
    /// &gt;= Warning selects what to log.
    /// </summary>
    [DataContract]
    public enum LoggingLevel
    {
        /// <summary>
        /// Logs nothing
        /// </summary>
        [EnumMember]
        Off = 0,

        /// <summary>
        /// Logs errors
        /// </summary>
        [EnumMember]
        Error = 1,

        /// <summary>
        /// Logs errors and warnings
        /// </summary>
        [EnumMember]
        Warning = 2,

        /// <summary>
        /// Logs errors, warnings and information
        /// </summary>
        [EnumMember]
        Info = 3,

        /// <summary>
        /// Logs errors, warnings, information and verbose output
        /// </summary>
        [EnumMember]
        Verbose = 4
    }
}
