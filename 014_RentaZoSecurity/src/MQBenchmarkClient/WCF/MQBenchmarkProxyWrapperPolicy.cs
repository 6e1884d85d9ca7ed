/*
 * Proxy policy for the benchmark client whose invalidate-and-relogin hook does nothing when a
 * session fails.
 */
using Bridarix.Utils.WCF.Client;

namespace RentaZo.Security.MQBenchmarkClient.WCF
{
    internal class MQBenchmarkProxyWrapperPolicy : IProxyWrapperPolicy
    {
        #region IProxyWrapperPolicy Members

        public void InvalidateSecuritySessionAndTryRelogin(string url)
        {
        }

        #endregion
    }
}
