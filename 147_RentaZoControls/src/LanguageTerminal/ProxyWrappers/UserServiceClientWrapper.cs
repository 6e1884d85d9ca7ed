/*
 * Adapts the generated user service client to IUserServiceProxy. The constructor builds one client
 * through CreateClient and gives its channel a ten-second operation timeout. Each service method
 * then forwards its arguments to that same client and returns its result unchanged. An instance
 * holds a single channel for its whole life, so all calls have to come before Dispose hands the
 * client to ClientChannel.CloseOrAbort.
 */
using RentaZo.Controls.LanguageTerminal.Proxies.UserServiceV3;
using System;

namespace RentaZo.Controls.LanguageTerminal.ProxyWrappers
{
    /// <summary>
    /// This class provides the methods defined in the UserServiceV3Service, via the UserServiceV3Client proxy instance
    /// </summary>
    public class UserServiceClientWrapper : IUserServiceProxy
    {
        /// <summary>
        /// Created once in the constructor and never reassigned or cleared, so every forwarded call
        /// and every Dispose call use this same client.
        /// </summary>
        private UserServiceV3Client proxyForLTService;

        public UserServiceClientWrapper()
        {
            this.proxyForLTService = UserServiceV3Client.CreateClient();
            // Applies to each request on this channel: any forwarded call that gets no reply
            // within 10 seconds fails with a timeout instead of waiting for the binding's default
            // limit.
            this.proxyForLTService.InnerChannel.OperationTimeout = TimeSpan.FromSeconds(10.0);
        }

        /// <summary>
        /// Dispose closes the generated client; a faulted channel, or one that fails to close,
        /// is aborted instead.
        /// </summary>
        public void Dispose()
        {
            // Only skips the case where CreateClient returned null; because the field is not
            // cleared, a second Dispose passes the same client on again.
            if (this.proxyForLTService != null)
            {
                ClientChannel.CloseOrAbort(this.proxyForLTService);
            }
        }

        public subject[] getSubjects()
        {
            return this.proxyForLTService.getSubjects();
        }

        public string addClient(client client)
        {
            return this.proxyForLTService.addClient(client);
        }

        public pricingStrategy getPricingStrategy(string uuid)
        {
            return this.proxyForLTService.getPricingStrategy(uuid);
        }

        public string addSubject(subject subject)
        {
            return this.proxyForLTService.addSubject(subject);
        }

        public string[] getCurrencyCodes()
        {
            return this.proxyForLTService.getCurrencyCodes();
        }

        public string getUsername()
        {
            return this.proxyForLTService.getUsername();
        }

        public long getQuota()
        {
            return this.proxyForLTService.getQuota();
        }

        public string[] getLanguages()
        {
            return this.proxyForLTService.getLanguages();
        }

        public role getRole()
        {
            return this.proxyForLTService.getRole();
        }

        public client[] getClients()
        {
            return this.proxyForLTService.getClients();
        }

        /// <summary>
        /// The link kind and the parameter array, which may be null, reach the service exactly as
        /// given.
        /// </summary>
        public string getAuthenticatedLink(authenticatedLink link, linkParam[] param)
        {
            return this.proxyForLTService.getAuthenticatedLink(link, param);
        }

        public string addLanguagePair(languagePair languagePair)
        {
            return this.proxyForLTService.addLanguagePair(languagePair);
        }

        /// <summary>
        /// The only forwarded call with no result; a failure shows up only as an exception from the
        /// client.
        /// </summary>
        public void setTGT(string tgt)
        {
            this.proxyForLTService.setTGT(tgt);
        }

        public languagePair[] getLanguagePairs()
        {
            return this.proxyForLTService.getLanguagePairs();
        }

        public pricingStrategy[] getPricingStrategies()
        {
            return this.proxyForLTService.getPricingStrategies();
        }

        public string hello()
        {
            return this.proxyForLTService.hello();
        }
    }
}
