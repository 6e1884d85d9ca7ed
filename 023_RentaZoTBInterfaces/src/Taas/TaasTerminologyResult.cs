namespace RentaZo.TBInterfaces.Taas
{
    /// <summary>
    /// A terminology result from TaaS that also carries the entry's XML.
    /// </summary>
    public class TaasTerminologyResult : TerminologyResult
    {
        public string XML;
    }
}
