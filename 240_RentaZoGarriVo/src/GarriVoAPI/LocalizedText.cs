namespace RentaZo.GarriVo.GarriVoAPI
{
    /// <summary>
    /// A title or name as the service gives it in the requested language.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://schemas.datacontract.org/2004/07/PelteTor")]
    public class LocalizedText
    {
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Text { get; set; }
    }
}
