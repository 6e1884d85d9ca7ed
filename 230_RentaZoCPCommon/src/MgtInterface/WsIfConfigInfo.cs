using System.Runtime.Serialization;

namespace RentaZo.CP.Common.MgtInterface
{
    /// <summary>
    /// Web service interface settings of the server. No caller in the code reads its members yet.
    /// </summary>
    [DataContract(Namespace = "http://vendor.example/memoqcpservices/v1")]
    public class WsIfConfigInfo
    {
    }
}
