// The Torvarex gateway web service's client (a generated service reference in the plug-in's first form; not in the first
// commit): its two calls as the wrapper makes them, SOAP 1.1 over basic HTTP (data contract serialization).
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Runtime.Serialization;

namespace RentaZo.ValreLix.TorvarexGatewayService
{
    internal static class Gateway
    {
        public const string Namespace = "http://gateway.torvarex.example/";
    }

    /// <summary>A translation engine of the account: its language pair (two-letter codes) and the key to translate with.</summary>
    [DataContract(Namespace = Gateway.Namespace)]
    public class engine
    {
        [DataMember] public string name;
        [DataMember] public string sourceLanguage;
        [DataMember] public string targetLanguage;
        [DataMember] public string apiKey;
    }

    [ServiceContract(Namespace = Gateway.Namespace)]
    public interface CLGateway
    {
        [OperationContract(Action = Gateway.Namespace + "getAvailableEngines", ReplyAction = "*")]
        engine[] getAvailableEngines(string userName, string requestTime, string secret);

        [OperationContract(Action = Gateway.Namespace + "translateFile", ReplyAction = "*")]
        string translateFile(string apiKey, string userName, string requestTime, string secret, string fileContent, string fileType);
    }

    public class CLGatewayClient : ClientBase<CLGateway>, CLGateway
    {
        public CLGatewayClient(Binding binding, EndpointAddress remoteAddress) : base(binding, remoteAddress) { }

        public engine[] getAvailableEngines(string userName, string requestTime, string secret) => Channel.getAvailableEngines(userName, requestTime, secret);

        public string translateFile(string apiKey, string userName, string requestTime, string secret, string fileContent, string fileType) =>
            Channel.translateFile(apiKey, userName, requestTime, secret, fileContent, fileType);
    }
}
