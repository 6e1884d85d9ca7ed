namespace RentaZo.GarriVo.GarriVoAPI
{
    /// <summary>
    /// A group the user belongs to.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://schemas.datacontract.org/2004/07/PelteTor")]
    public class UserGroup
    {
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string id { get; set; }
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string name { get; set; }
    }
}
