/*
 * Implements the IProxyWrapperPolicy relogin hook as a method that does nothing.
 */
using Bridarix.Utils.WCF.Client;

namespace RentaZo.Security.MQBenchmarkClient.WCF
{
    class MQBenchmarkProxyWrapperPolicy : IProxyWrapperPolicy
    {
        public void InvalidateSecuritySessionAndTryRelogin(string url)
        {
        }
    }
}
