/*
 * Proxy wrapper policy that recovers from a rejected session by discarding the client session for
 * the URL and then validating the server connection again.
 */
using ClientGeneric = Bridarix.Utils.WCF.Client;
namespace RentaZo.Security.Client.WCF
{
    internal class RentaZoProxyWrapperPolicy : ClientGeneric.IProxyWrapperPolicy
    {
        public void InvalidateSecuritySessionAndTryRelogin(string url)
        {
            ((ClientSessionManagerLogic)ClientSessionManager.Instance).InvalidateClientSession(url);
            ClientSessionManagerLogic.ValidateServerConnection(url, false);
        }
    }
}
