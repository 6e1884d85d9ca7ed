namespace RentaZo.GarriVo.GarriVoAPI
{
    /// <summary>
    /// Fault detail the service sends with a FaultException.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://schemas.datacontract.org/2004/07/PelteTor")]
    public class Fault
    {
    }
}
