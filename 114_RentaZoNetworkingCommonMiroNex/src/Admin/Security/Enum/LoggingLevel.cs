/*
 * Security logging levels ordered from Off (0) to Verbose (4); they are serialized by name, so
 * reordering changes only the numeric values.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Admin.Security.Enum
{
    [DataContract]
    public enum LoggingLevel
    {
        [EnumMember]
        Off,
        [EnumMember]
        Error,
        [EnumMember]
        Warning,
        [EnumMember]
        Info,
        [EnumMember]
        Verbose
    }
}
