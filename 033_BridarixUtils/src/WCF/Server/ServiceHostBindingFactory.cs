using System.ServiceModel;
using System.ServiceModel.Channels;

namespace Bridarix.Utils.WCF.Server
{
    /// <summary>
    /// The server bindings of 028's older ServiceHostHelper (Bridarix.Utils.WCF.Server.Legacy),
    /// written from its calls. Each takes the binding the built ServiceHostHelper makes for the same endpoint and
    /// applies the arguments the older helper passes: the transfer mode and the reliable session. A streamed HTTP
    /// endpoint gets a BasicHttpBinding, the binding the older client (028's BindingManager) streams HTTP with,
    /// since a WSHttpBinding cannot stream.
    /// </summary>
    internal static class ServiceHostBindingFactory
    {
        public static Binding CreateNetTcpBinding(bool useTLS, bool enablePortSharing, bool useReliableSession,
            bool useMessageLevelSecurity, TransferMode transferMode)
        {
            NetTcpBinding binding = ServiceHostHelper.createNetTcpBinding(new TcpEndpoint { UseTLS = useTLS },
                enablePortSharing, useReliableSession, useMessageLevelSecurity);
            binding.TransferMode = transferMode;
            if (transferMode != TransferMode.Buffered)
                binding.MaxReceivedMessageSize = 50000000000L; // the older client's limit for streamed TCP
            return binding;
        }

        public static Binding CreateHttpBinding(bool useHttps, bool useReliableSession, bool useMessageLevelSecurity,
            TransferMode transferMode)
        {
            if (transferMode != TransferMode.Buffered)
            {
                var streamed = new BasicHttpBinding(useHttps ? BasicHttpSecurityMode.Transport : BasicHttpSecurityMode.None)
                {
                    TransferMode = transferMode,
                    MaxBufferPoolSize = 200000000L,
                    MaxReceivedMessageSize = 50000000000L
                };
                if (useHttps)
                    streamed.Security.Transport.ClientCredentialType = HttpClientCredentialType.None;
                return streamed;
            }

            WSHttpBinding binding = ServiceHostHelper.createWsHttpBinding(new HttpEndpoint { UseHttps = useHttps },
                useMessageLevelSecurity);
            binding.ReliableSession.Enabled = useReliableSession;
            return binding;
        }

        public static Binding CreateNetHttpsBinding(bool useReliableSession)
        {
            NetHttpsBinding binding = ServiceHostHelper.createNetHttpsBinding(null);
            binding.ReliableSession.Enabled = useReliableSession;
            return binding;
        }
    }
}
