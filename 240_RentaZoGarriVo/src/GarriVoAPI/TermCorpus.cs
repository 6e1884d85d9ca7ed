namespace RentaZo.GarriVo.GarriVoAPI
{
    /// <summary>
    /// A term corpus attached to an MT system.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://schemas.datacontract.org/2004/07/PelteTor")]
    public class TermCorpus
    {
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string CorpusId { get; set; }
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Title { get; set; }
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Status { get; set; }
    }
}
