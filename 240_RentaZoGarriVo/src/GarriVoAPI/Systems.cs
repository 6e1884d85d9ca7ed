namespace RentaZo.GarriVo.GarriVoAPI
{
    /// <summary>
    /// Reply of GetSystemList.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://schemas.datacontract.org/2004/07/PelteTor")]
    public class Systems
    {
    }
}
