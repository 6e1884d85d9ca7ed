namespace RentaZo.GarriVo.GarriVoAPI
{
    /// <summary>
    /// State of a document translation on the service.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://schemas.datacontract.org/2004/07/PelteTor")]
    public class Document
    {
    }
}
