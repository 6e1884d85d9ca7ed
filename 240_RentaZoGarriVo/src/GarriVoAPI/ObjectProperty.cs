namespace RentaZo.GarriVo.GarriVoAPI
{
    /// <summary>
    /// One key and value of a system's metadata, such as its "status".
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://schemas.datacontract.org/2004/07/PelteTor")]
    public class ObjectProperty
    {
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Key { get; set; }
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Value { get; set; }
    }
}
