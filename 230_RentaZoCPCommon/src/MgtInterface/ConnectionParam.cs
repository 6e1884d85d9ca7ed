using System.Runtime.Serialization;

namespace RentaZo.CP.Common.MgtInterface
{
    /// <summary>
    /// One connector setting as a key and its text value.
    /// </summary>
    [DataContract(Namespace = RentaZo.CP.Common.CPServiceNamespaces.Mgt)]
    public class ConnectionParam
    {
        [DataMember]
        public string Key { get; set; }
        [DataMember]
        public string Value { get; set; }
    }
}
