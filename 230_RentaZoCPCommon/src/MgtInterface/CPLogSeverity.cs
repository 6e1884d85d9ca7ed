using System.Runtime.Serialization;

namespace RentaZo.CP.Common.MgtInterface
{
    /// <summary>
    /// Severity of a log entry; the filter asks for entries of a minimum severity.
    /// </summary>
    [DataContract(Namespace = RentaZo.CP.Common.CPServiceNamespaces.Mgt)]
    public enum CPLogSeverity
    {
        [EnumMember]
        Debug,
        [EnumMember]
        Info,
        [EnumMember]
        Normal,
        [EnumMember]
        Warning,
        [EnumMember]
        Error,
        [EnumMember]
        Critical
    }
}
