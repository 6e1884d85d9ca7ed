/*
 * Declares one method for each of the sixteen UserServiceV3 contract operations, matched by name.
 * Each method takes plain arguments and returns the unwrapped value instead of a request or
 * response message object.
 */
using RentaZo.Controls.LanguageTerminal.Proxies.UserServiceV3;

namespace RentaZo.Common.LanguageTerminal.ProxyWrappers.Legacy
{
    /// <summary>
    /// Extends IDisposable, so callers own each instance a factory returns and should dispose it.
    /// </summary>
    public interface IUserServiceProxy : System.IDisposable
    {
        client[] getClients();

        subject[] getSubjects();

        string addClient(client client);

        pricingStrategy getPricingStrategy(string uuid);

        string addSubject(subject subject);

        string[] getCurrencyCodes();

        string getUsername();

        long getQuota();

        string[] getLanguages();

        role getRole();

        string getAuthenticatedLink(authenticatedLink link, linkParam[] param);

        string addLanguagePair(languagePair languagePair);

        void setTGT(string tgt);

        languagePair[] getLanguagePairs();

        pricingStrategy[] getPricingStrategies();

        string hello();
    }
}
