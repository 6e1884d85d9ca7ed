/*
 * WCF contract with one operation that returns a greeting string.
 */
using System.ServiceModel;

namespace RentaZo.Networking.Common.Greetings
{
    [ServiceContract(Namespace = RentaZoServerCommon.BridarixNamespace)]
    public interface IHelloGatewayWcf
    {
        [OperationContract]
        string Hello();
    }
}
