/*
 * Answers relogin requests by running WebSecurityContext's registered session invalidator and
 * ignores the URL; it throws if none is registered.
 */
using System.Security.Principal;
using System.ServiceModel;
using Bridarix.Utils.WCF.Client;

namespace RentaZo.Security.WebClient.WCF
{
    class WebClientProxyWrapperPolicy : IProxyWrapperPolicy
    {
        public void InvalidateSecuritySessionAndTryRelogin(string url)
        {
            WebSecurityContext.ExecuteSessionInvalidator();
        }
    }
}
