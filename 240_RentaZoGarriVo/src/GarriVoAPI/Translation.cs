namespace RentaZo.GarriVo.GarriVoAPI
{
    /// <summary>
    /// A stored translation that GetTranslations returns.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://schemas.datacontract.org/2004/07/PelteTor")]
    public class Translation
    {
    }
}
