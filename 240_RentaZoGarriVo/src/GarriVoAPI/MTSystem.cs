namespace RentaZo.GarriVo.GarriVoAPI
{
    /// <summary>
    /// One MT system of the service, with its languages, title and metadata.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://schemas.datacontract.org/2004/07/PelteTor")]
    public class MTSystem
    {
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ID { get; set; }
        [System.Runtime.Serialization.DataMemberAttribute()]
        public LocalizedText Title { get; set; }
        [System.Runtime.Serialization.DataMemberAttribute()]
        public Language SourceLanguage { get; set; }
        [System.Runtime.Serialization.DataMemberAttribute()]
        public Language TargetLanguage { get; set; }
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ObjectProperty[] Metadata { get; set; }
    }
}
