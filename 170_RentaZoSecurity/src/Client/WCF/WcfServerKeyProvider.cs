/*
 * Answers server-key and duplex questions for a URL from WcfClientHelper's shared policy and
 * protocol store, so it works only after an Init method has set them.
 */
using Bridarix.Utils.WCF.ProtocolDetection;

namespace RentaZo.Security.Client.WCF
{
    public sealed class WcfServerKeyProvider : IServerKeyProvider
    {
        public string GetServerKey(string serverUrl)
        {
            return WcfClientHelper.WCFPolicy.GetServerKey(serverUrl);
        }

        public bool ServerSupportsDuplex(string serverUrl)
        {
            var protocolInfo = WcfClientHelper.ProtocolStore.GetProtocolInfo(serverUrl);
            // A URL with no stored protocol info reports no duplex support instead of failing.
            return protocolInfo != null && Bridarix.Utils.WCF.ProtocolTypeInfo.GetProtocolTypeInfo(protocolInfo.Protocol).SupportsDuplex;
        }
    }
}
