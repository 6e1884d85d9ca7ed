using System.Runtime.Serialization;

namespace RentaZo.CP.Common.MgtInterface
{
    /// <summary>
    /// One connector setting as a key and its text value.
    /// </summary>
    [DataContract(Namespace = "http://vendor.example/memoqcpservices/v1")]
    public class ConnectionParam
    {
        [DataMember]
        public string Key { get; set; }
        [DataMember]
        public string Value { get; set; }
    }
}
