/*
 * Tracks one login session, shared through Instance. LoginOnClient logs in and bumps a generation
 * counter, and the proxies' re-login path enters through LoginWithStoredCredentials. Logout and
 * LogoutAsync call the service logout, then clear the cookie and the flag under sessionLock.
 */
using System.Threading;
using RentaZo.Common.LanguageTerminal;
using RentaZo.Activator.Common;
using RentaZo.Common.Activation;
using RentaZo.Common.LTService;

namespace RentaZo.Common.LanguageTerminal
{
    public class LTLoginManager
    {
        public readonly static LTLoginManager Instance = new LTLoginManager();

        private bool isLoggedIn = false;

        private readonly object sessionLock = new object();
        /// <summary>
        /// Counts logins. LogoutAsync captures this value when it queues its work, so a logout that
        /// runs after a newer login is dropped.
        /// </summary>
        private int loginGeneration = 0;

        public void EnsureLoggedIn()
        {
            var evMemoQWSClient = LTServiceProvider.GetEVService();
            // This call goes through ExtendedProxy, so an invalid-session fault here triggers
            // LoginWithStoredCredentials and one retry.
            var response = evMemoQWSClient.getAuthenticatedLink(authenticatedLink.profile);
        }

        public void LoginWithStoredCredentials()
        {
            var definedCredentials = LTCredentialProvider.GetEVCredential();
            // A null credential leaves the session as it is, while an uninitialized provider makes
            // GetEVCredential throw.
            if (definedCredentials == null)
            {
                return;
            }

            var evMemoQWSClient = LTServiceProvider.GetEVService();
            Instance.LoginOnClient(evMemoQWSClient, definedCredentials.UserName, definedCredentials.Password);
        }

        public userInfo LoginOnClient(RentazoWSClientEx evMemoQWSClient, string userNameOrEmail, string password)
        {
            lock (sessionLock)
            {
                loginGeneration++;
            }
            Bridarix.Utils.WCF.SharedClientCookieManagerMessageInspector.InvalidateCookie();

            string clientIdCode = "";
            try
            {
                SerialNumber sn = new SerialNumber();
                ActivationHandler.GetSerialInfo(sn);
                clientIdCode = sn.GetPartsInOne();
            }
            catch (System.Exception)
            {
                // nothing. no activation, just don't send anything...
            }

            userInfo loginResponse = evMemoQWSClient
                .login(
                    userNameOrEmail,
                    password,
                    clientIdCode,
                    ActivationHandler.GetMainProductVersion().ToString());
            
            // This is reached only if login returns without throwing. A failed login propagates
            // and leaves isLoggedIn unchanged, although the generation has already advanced.
            isLoggedIn = true;
            return loginResponse;
        }

        public void Logout()
        {
            // A null argument is not an int, so the generation check never skips a synchronous
            // logout.
            logout(null);
        }

        public void LogoutAsync()
        {
            ThreadPool.QueueUserWorkItem(logout, loginGeneration);
        }

        private void logout(object o)
        {
            lock (sessionLock)
            {
                // Example: LogoutAsync queues generation 3, and a LoginOnClient call raises it to
                // 4 before the worker runs, so 3 differs from 4 and the logout returns without
                // touching the new session.
                if (o is int && (int)o != loginGeneration)
                {
                    return;
                }

                try
                {
                    if (isLoggedIn)
                    {
                        var evMemoQWSClient = getEVService();
                        evMemoQWSClient.logout();
                    }
                }
                catch
                {
                }
                finally
                {
                    // This runs even when the service call throws or isLoggedIn is false, so the
                    // local state is cleared in every case.
                    Bridarix.Utils.WCF.SharedClientCookieManagerMessageInspector.InvalidateCookie();
                    isLoggedIn = false;
                }
            }
        }

        private RentazoWSClientEx getEVService()
        {
            RentazoWSClientEx evMemoQWSClient = LTServiceProvider.GetEVService();
            return evMemoQWSClient;
        }

    }
}
