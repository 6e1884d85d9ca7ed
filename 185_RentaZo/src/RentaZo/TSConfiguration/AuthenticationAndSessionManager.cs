/*
 * Signs in to a licensing server and keeps the server URL, session key and server kind in static
 * state that every caller shares. Login runs a one-time WCF setup, checks the host, and asks the
 * server for its login info, which picks one of two paths. A RentaZo server is entered through the
 * client session manager, while a standalone CAL server goes through a password loop that may show
 * dialogs. On success the URL and key are stored and the URL and password are written to settings.
 * The manager getters and Logout then act according to the stored server kind.
 */
using RentaZo.Activator.Common;
using RentaZo.Common;
using RentaZo.Common.Activation;
using RentaZo.Common.MSLogging;
using RentaZo.Common.Remoting;
using RentaZo.Common.WCFCommunication;
using RentaZo.Common.WCFCommunication.Compatibility;
using RentaZo.Common.WCFCommunication.Host;
using RentaZo.Controls.CAL;
using RentaZo.Controls.CAL.WCF;
using RentaZo.Controls.Worker;
using RentaZo.Licensing.Common;
using RentaZo.Networking.Client.BroadcastMessages;
using RentaZo.Networking.Common.CAL;
using RentaZo.Networking.Common.SystemEnvironment;
using RentaZo.Security;
using RentaZo.Security.Client;
using RentaZo.Security.Client.Login;
using RentaZo.Security.Client.WCF;
using RentaZo.Security.Model;
using System;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace RentaZo.TSConfiguration
{
    public class AuthenticationAndSessionManager
    {
        /// <summary>
        /// Makes initialize run its setup once per process; it is set only after both setup calls
        /// have returned, so a throwing setup is retried on the next Login.
        /// </summary>
        private static Boolean initialized;

        public AuthenticationAndSessionManager()
        {
        }

        public static string ServerUrl { get; private set; }
        public static string ServerSessionKey { get; private set; }

        /// <summary>
        /// Logout sets the key to null, which makes this false again.
        /// </summary>
        public static bool HasSession => !string.IsNullOrEmpty(ServerSessionKey);

        public static bool IsRentaZoServer { get; private set; }

        /// <summary>
        /// The WCF setup must run before the first server call. IsRentaZoServer is set before the
        /// sign-in is tried, so it reflects the last server contacted even when Login returns
        /// false.
        /// </summary>
        public static bool Login(string serverUrl, bool silent = false)
        {
            initialize();
            // Login goes on whether or not the check finishes in time, but a fault raised within
            // the timeout surfaces from Wait as an AggregateException and ends Login.
            ValidateHostAddress(serverUrl);

            var serverCommonObj = RentaZo.Controls.CAL.CALWcfClientHelper.GetServerCommonObject(serverUrl);

            ClientProduct clientProduct = new ClientProduct(AppDefines.AppName, RentaZo.Common.Activation.ActivationHandler.GetMainProductVersion());
            ServerLoginInfoRequest request = new ServerLoginInfoRequest(clientProduct);
            // The server's own login info picks the path: only a server that does not report
            // itself as a standalone CAL server takes the RentaZo branch.
            IsRentaZoServer = !serverCommonObj.GetServerLoginInfo(request).IsStandaloneCALServer;

            if (IsRentaZoServer)
            {
                return logintToRentaZoServer(serverUrl);
            }

            return loginToCalServer(serverUrl, clientProduct, silent);
        }

        private static void ValidateHostAddress(string serverUrl)
        {
            var connector = Microsoft.Extensions.DependencyInjection.ServiceProviderServiceExtensions.GetRequiredService<IDesktopApiConnector>(MSDependencyContainer.Instance.ServiceProvider);
            var connectionConfiguration = Microsoft.Extensions.DependencyInjection.ServiceProviderServiceExtensions.GetRequiredService<IApiClientConnectionConfiguration>(MSDependencyContainer.Instance.ServiceProvider);

            // Task.Run moves the async call to the thread pool, so the blocking Wait on the
            // calling thread is not needed for its continuations.
            var validationTask = Task.Run(async () => await connector.TryAddServer(serverUrl, false));
            // The bool result is ignored, so a timeout is not reported here.
            validationTask.Wait(connectionConfiguration.RentaZoApiClientTimeout);
        }

        public static void Logout()
        {
            // A second Logout, or one before any Login, does nothing.
            if (!HasSession)
            {
                return;
            }

            try
            {
                if (!IsRentaZoServer)
                {
                    CALSecurityHelper.Logout();
                }
                else
                {
                    ((ClientSessionManagerLogic)ClientSessionManager.Instance).InvalidateClientSession(ServerUrl);
                }

                // The key is cleared only after the server-side logout returns; if it throws, the
                // error is logged, the key stays and HasSession is still true.
                ServerSessionKey = null;
            }
            catch (Exception ex)
            {
                Bridarix.Utils.Log.WriteError("Logout failed.", ex);
            }
        }

        public static IServerCALManager GetCommonCALServerManager()
        {
            // The cast gives both branches of the conditional a common type; both getters throw
            // when there is no session.
            return IsRentaZoServer ? GetRentaZoCalServerManager() : (IServerCALManager)GetStandaloneCalServerManager();
        }

        public static IRentaZoServerCALManager GetRentaZoCalServerManager()
        {
            if (!HasSession)
            {
                throw new InvalidOperationException("There is no valid session.");
            }
            if (!IsRentaZoServer)
            {
                throw new InvalidOperationException("The current server is a standalone CAL server");
            }
            // Reached only with a session and a RentaZo server, so ServerUrl was set by a
            // successful login.
            return RentaZo.Controls.RemotingObjectFactory.GetCALManager(ServerUrl, RemotingGuiBehavior.None);
        }

        public static ICALServerCALManager GetStandaloneCalServerManager()
        {
            if (!HasSession)
            {
                throw new InvalidOperationException("There is no valid session.");
            }
            if (IsRentaZoServer)
            {
                throw new InvalidOperationException("The current server is a rentaZo server");
            }
            var calServerCommonObj = CALWcfClientHelper.GetCALLicensingManager(ServerUrl);
            return calServerCommonObj;
        }

        private static bool loginToCalServer(string serverUrl, ClientProduct product, bool silent)
        {
            // The saved password is tried first. Silent with none saved returns false at once;
            // non-silent with a wrong saved one shows the error, prompts, and loops until success
            // or cancel.
            var authenticated = false;
            string password = CALTSSettings.Instance.CALServerPassword ?? string.Empty;
            while (!authenticated)
            {
                // In silent mode no dialog is ever shown.
                if (!silent && string.IsNullOrEmpty(password))
                {
                    password = getPassword(serverUrl);
                }
                // An empty password here means silent mode with nothing saved or a cancelled
                // dialog.
                if (string.IsNullOrEmpty(password))
                {
                    return false;
                }

                try
                {
                    CALSecurityHelper.Login(serverUrl, password, product);
                    // The URL and key are taken from CALSecurityHelper after its Login, not from
                    // the argument.
                    saveSessionInfo(CALSecurityHelper.ServerUrl, CALSecurityHelper.ServerSessionKey);
                    // Must follow saveSessionInfo, since saveAuthenticationInfo writes ServerUrl
                    // to the settings.
                    saveAuthenticationInfo(password);
                    authenticated = true;
                }
                catch (CALNotAuthenticatedException)
                {
                    if (silent)
                    {
                        return false;
                    }

                    MessageBox.Show(RentaZoResourceManager.Instance.GetString("Security.AuthResInvalidPassword"), "", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    // A non-empty reply skips the prompt at the top of the loop, so the new
                    // password is tried straight away.
                    password = getPassword(serverUrl);
                    if (string.IsNullOrEmpty(password))
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        private static string getPassword(string serverUrl)
        {
            using (var dialog = new CALAuthenticationForm(serverUrl))
            {
                // Cancel becomes an empty string, which loginToCalServer treats as giving up; any
                // other result returns the typed password.
                return dialog.ShowDialog() == DialogResult.Cancel ? string.Empty : dialog.PasswordValue;
            }
        }

        private static bool logintToRentaZoServer(string serverUrl)
        {
            // A no-op when reached through Login, which has already initialized.
            initialize();
            SessionKey sessionKey = ((ClientSessionManagerLogic)ClientSessionManager.Instance).ValidateAndGetUserSession(serverUrl, RemotingGuiBehavior.None, null, false, false, false);
            var valid = sessionKey.IsValid();
            // When the key is invalid, false is returned and the stored URL, key and settings from
            // any earlier session are left as they were.
            if (valid)
            {
                saveSessionInfo(serverUrl, sessionKey.GetStringEncoded());
                // The saved password is replaced by an empty one, so a later standalone CAL login
                // starts without a saved password.
                saveAuthenticationInfo();
            }
            return valid;
        }

        private static void initialize()
        {
            if (initialized)
            {
                return;
            }

            // Sets up the WCF client from the user's stored reliable-session and
            // inactivity-timeout settings before any server call.
            WcfClientHelper.InitForRentaZo(false, RentaZo.Common.Async.DelayedTaskAwaiter.Ready(), RentaZo.Controls.Application.UserSettings.UserApplicationData.Instance.WcfUseReliableSessionAsDefault, RentaZo.Controls.Application.UserSettings.UserApplicationData.Instance.WcfChannelInactivityTimeout, RentaZo.Controls.PathHelper.UserDataDir);
            BroadcastMessageClientHandler.EnsureCreated();
            initialized = true;
        }

        private static void saveAuthenticationInfo(string password = "")
        {
            // Reads ServerUrl, so saveSessionInfo has to have run first.
            CALTSSettings.Instance.CALServerURL = ServerUrl;
            CALTSSettings.Instance.CALServerPassword = password;
            CALTSSettings.Instance.Save();
        }

        private static void saveSessionInfo(string serverUrl, string sessionKey)
        {
            ServerUrl = serverUrl;
            ServerSessionKey = sessionKey;
        }
    }
}
