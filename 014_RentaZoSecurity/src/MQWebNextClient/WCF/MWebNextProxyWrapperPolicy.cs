/*
 * Proxy wrapper policy whose re-login hook does nothing and ignores the given URL.
 */
namespace RentaZo.Security.MQWebNextClient.WCF {
    class MWebNextProxyWrapperPolicy : Bridarix.Utils.WCF.Client.IProxyWrapperPolicy {
        public void InvalidateSecuritySessionAndTryRelogin(string url) {
            // do nothing
        }
    }
}
