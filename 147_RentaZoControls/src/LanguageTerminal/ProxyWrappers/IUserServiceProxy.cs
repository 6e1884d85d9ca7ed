/*
 * Mirrors the sixteen operations of the UserServiceV3 service contract, one method each under the
 * same names. It uses plain arguments and results instead of request and response message types.
 * Like the project proxy, it is IDisposable.
 */
using RentaZo.Controls.LanguageTerminal.Proxies.UserServiceV3;
using System;

namespace RentaZo.Controls.LanguageTerminal.ProxyWrappers
{
    /// <summary>
    /// The object through with we access the public functionality of LanguageTerminal's UserService
    /// </summary>
    public interface IUserServiceProxy : IDisposable
    {
        subject[] getSubjects();
        string addClient(client client);
        pricingStrategy getPricingStrategy(string uuid);
        string addSubject(subject subject);
        string[] getCurrencyCodes();
        string getUsername();
        long getQuota();
        string[] getLanguages();
        role getRole();
        client[] getClients();
        string getAuthenticatedLink(authenticatedLink link, linkParam[] param);
        string addLanguagePair(languagePair languagePair);
        /// <summary>
        /// The only method here that returns nothing.
        /// </summary>
        void setTGT(string tgt);
        languagePair[] getLanguagePairs();
        pricingStrategy[] getPricingStrategies();
        string hello();
    }
}
