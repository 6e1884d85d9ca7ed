namespace RentaZo.GarriVo.GarriVoAPI
{
    /// <summary>
    /// A language of an MT system: its code and its display name.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://schemas.datacontract.org/2004/07/PelteTor")]
    public class Language
    {
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Code { get; set; }
        [System.Runtime.Serialization.DataMemberAttribute()]
        public LocalizedText Name { get; set; }
    }
}
