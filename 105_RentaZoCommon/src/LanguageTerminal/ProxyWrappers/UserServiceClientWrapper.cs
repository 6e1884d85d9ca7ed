using System;
using System.Linq;
using RentaZo.Controls.LanguageTerminal.Proxies.UserServiceV3;

namespace RentaZo.Common.LanguageTerminal.ProxyWrappers.Legacy
{
    /// <summary>
    /// Real implementation of the service proxy,
    /// </summary>
    public class UserServiceClientWrapper : IUserServiceProxy
    {
        #region Constructor, initialization

        /// <summary>
        /// Creates the wrapper for the specified session type.
        /// </summary>
        public UserServiceClientWrapper(CasSessionType sessionType)
        {
            // The client is bound to the session type given at construction and is never replaced.
            proxyForLTService = new RentaZo.Controls.LanguageTerminal.Proxies.UserServiceV3.UserServiceV3Client(sessionType);
            // Every operation on this channel times out after 10 seconds. A slower call throws
            // TimeoutException, which reaches the UserServiceWrapper callers.
            this.proxyForLTService.InnerChannel.OperationTimeout = TimeSpan.FromSeconds(10);
        }

        #endregion

        #region Public functions

        /// <summary>
        /// Disposing closes the underlying client, so the wrapper cannot be used afterwards.
        /// </summary>
        public void Dispose()
        {
            if (null != this.proxyForLTService)
            {
                ((IDisposable)this.proxyForLTService).Dispose();
            }
        }

        /// <summary>
        /// Returns all the subjects details of a customer.
        /// </summary>
        public RentaZo.Controls.LanguageTerminal.Proxies.UserServiceV3.subject[] getSubjects()
        {
            return this.proxyForLTService.getSubjects();
        }

        /// <summary>
        /// Registers a new client. If a uuid is given in the client fields then update the existing client
        /// If a valid experience is given then the client is saved on experience level other wise the client is saved on usergroup
        /// level.
        /// </summary>
        public string addClient(RentaZo.Controls.LanguageTerminal.Proxies.UserServiceV3.client client)
        {
            return this.proxyForLTService.addClient(client);
        }

        /// <summary>
        /// Returns the pricing strategy for a specific tenant (usergroup) identified by the given uuid,
        /// If no strategy found an @UserServiceFaultType EXCEPTION_NOT_FOUND  is thrown
        /// </summary>
        public RentaZo.Controls.LanguageTerminal.Proxies.UserServiceV3.pricingStrategy getPricingStrategy(string uuid)
        {
            return this.proxyForLTService.getPricingStrategy(uuid);
        }

        /// <summary>
        /// Registers a new subject. If a uuid is given in the subject fields then update the existing subject
        /// </summary>
        public string addSubject(RentaZo.Controls.LanguageTerminal.Proxies.UserServiceV3.subject subject)
        {
            return this.proxyForLTService.addSubject(subject);
        }

        /// <summary>
        /// returns all supported currency codes
        /// SystemImpl: Returns all ISO 4217 codes
        /// </summary>
        public string[] getCurrencyCodes()
        {
            return this.proxyForLTService.getCurrencyCodes();
        }

        /// <summary>
        /// Returns the full name of the current user
        /// </summary>
        public string getUsername()
        {
            return this.proxyForLTService.getUsername();
        }

        /// <summary>
        /// Returns the quota size of user group in bytes
        /// </summary>
        public long getQuota()
        {
            return this.proxyForLTService.getQuota();
        }

        /// <summary>
        /// Returns a list of globally supported languages
        /// </summary>
        public string[] getLanguages()
        {
            return this.proxyForLTService.getLanguages();
        }

        /// <summary>
        /// Gives the roles of the user in the context of the current session
        /// </summary>
        public RentaZo.Controls.LanguageTerminal.Proxies.UserServiceV3.role getRole()
        {
            return this.proxyForLTService.getRole();
        }

        /// <summary>
        /// Returns all clients from a specific tenant (usergroup) identified by the given uuid,
        /// if no client was found an empty list is returned. 
        /// </summary>
        public RentaZo.Controls.LanguageTerminal.Proxies.UserServiceV3.client[] getClients()
        {
            // The service contract returns an empty list when there are no clients. The static
            // wrapper still checks for null.
            return this.proxyForLTService.getClients();
        }

        public string getAuthenticatedLink(RentaZo.Controls.LanguageTerminal.Proxies.UserServiceV3.authenticatedLink link, RentaZo.Controls.LanguageTerminal.Proxies.UserServiceV3.linkParam[] param)
        {
            return this.proxyForLTService.getAuthenticatedLink(link, param);
        }

        /// <summary>
        /// Register a new language pair. If the =name attribute is missing or empty then no new language pair is created.
        /// if the language pair is duplicate of language pair for the tenant or the experience then no new language pair is created.
        /// </summary>
        public string addLanguagePair(RentaZo.Controls.LanguageTerminal.Proxies.UserServiceV3.languagePair languagePair)
        {
            return this.proxyForLTService.addLanguagePair(languagePair);
        }

        /// <summary>
        /// Sets the ticket to be used in the header even if the request does not contain any ticket.
        /// </summary>
        public void setTGT(string tgt)
        {
            this.proxyForLTService.setTGT(tgt);
        }

        /// <summary>
        /// Returns all language pair details of a customer.
        /// </summary>
        public RentaZo.Controls.LanguageTerminal.Proxies.UserServiceV3.languagePair[] getLanguagePairs()
        {
            return this.proxyForLTService.getLanguagePairs();
        }

        /// <summary>
        /// Returns all the pricing strategies of a tenant (usergroup),
        /// </summary>
        public RentaZo.Controls.LanguageTerminal.Proxies.UserServiceV3.pricingStrategy[] getPricingStrategies()
        {
            return this.proxyForLTService.getPricingStrategies();
        }

        /// <summary>
        /// Test case for the WS short circuit
        /// Reads the hello world message  from the DB
        /// </summary>
        public string hello()
        {
            return this.proxyForLTService.hello();
        }
        #endregion

        #region Private members

        /// <summary>
        /// The proxy used to access the Language Terminal service.
        /// </summary>
        private UserServiceV3Client proxyForLTService = null;

        #endregion
    }
}
