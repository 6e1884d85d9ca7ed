namespace RentaZo.GarriVo.GarriVoAPI
{
    /// <summary>
    /// Reply of TranslateEx and TranslateArrayEx.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://schemas.datacontract.org/2004/07/PelteTor")]
    public class TranslateResult
    {
    }
}
