/*
 * Static helpers that ask a server which login modes it offers, build display names for users and
 * modes, and find the forced-login user of a local-copy project. The mode query starts from NTLM
 * and user-name login and adds SSO and OIDC according to the server's login info; any failure
 * turns into NotSpecified. The extension methods keep flag tests (the Is...Supported methods and
 * HasAnyLoginMode) separate from exact-value tests (IsSSO and IsOidc).
 */
namespace RentaZo.Security.Client.Login
{
    using System.Security.Principal;
    using RentaZo.Common.Remoting;
    using RentaZo.Common;
    using System.Linq;
    using Bridarix.Utils.WCF;
    using Bridarix.Utils.Application;
    using Bridarix.Utils.DirectoryServices;
    using Microsoft.Win32;
    using RentaZo.Common.WCFCommunication;
    using System.Threading.Tasks;
    using RentaZo.Common.Framework;
    using System.Security.Claims;
    using Microsoft.Extensions.DependencyInjection;

    public static class LoginHelper
    {
        /// <summary>
        /// Runs the query on the thread pool, so the caller does not wait on the server call.
        /// Errors come back as NotSpecified.
        /// </summary>
        public static Task<LoginMode> GetSupportedLoginOptionsAsync(string serverUrl)
        {
            return Task.Factory.StartNew(() => getAuthenticationOptions(serverUrl));
        }

        public static LoginMode GetSupportedLoginOptions(IAuthenticationProvider authManager)
        {
            return getAuthenticationOptions(authManager);
        }

        /// <summary>
        /// Resolves the remoting factory from the container. Any failure, including a missing
        /// registration, ends in NotSpecified.
        /// </summary>
        private static LoginMode getAuthenticationOptions(string serverUrl)
        {
            try
            {
                var remotingObjectFactory = MSDependencyContainer.Instance.ServiceProvider.GetService<IRemotingObjectFactory>();
                var authManager2 = remotingObjectFactory.GetAuthenticationProvider(serverUrl);
                return getAuthenticationOptions(authManager2);
            }
            catch
            {
                return LoginMode.NotSpecified;
            }
        }

        private static LoginMode getAuthenticationOptions(IAuthenticationProvider authManager)
        {
            try
            {
                // NTLM and user-name login are assumed whenever the server answers. Example:
                // SupportedSsoTypes DomainOnly with OIDC disabled yields Ntlm|UserName|Sso.
                var loginMode = LoginMode.Ntlm | LoginMode.UserName;
                // The request always names the product from WinFormsClientLoginParam, whichever
                // client calls.
                var serverLoginInfo = ((IServerCommon)authManager).GetServerLoginInfo(new ServerLoginInfoRequest(WinFormsClientLoginParam.GetClientProduct()));

                if (serverLoginInfo.SupportedSsoTypes != SsoType.None)
                {
                    loginMode = loginMode | LoginMode.Sso;
                }

                if (serverLoginInfo.IsOidcLoginEnabled)
                {
                    loginMode = loginMode | LoginMode.Oidc;
                }

                return loginMode;
            }
            catch
            {
                // If something goes wrong, we simply say not supported, because we can't support anything anyway.
                return LoginMode.NotSpecified;
            }
        }

        /// <summary>
        /// Get user's Windows login name
        /// </summary>
        public static string GetCurrentWindowsUserName()
        {
            // Returns an empty string instead of null when no identity is available.
            WindowsIdentity userIdentity = WindowsIdentity.GetCurrent();
            if (userIdentity == null)
            {
                return string.Empty;
            }
            return userIdentity.Name;
        }

        public static string GetUserNameWithDomain(ServerInfo serverInfo)
        {
            var userOriginDescription = !string.IsNullOrEmpty(serverInfo.UserOriginDescription) ?
                                         $"{serverInfo.UserOriginDescription}\\" : string.Empty;

            // IsSSO tests equality, so a combined value such as Sso|Ntlm takes the non-SSO branch.
            if (!IsSSO(serverInfo.LoginMode))
                return $"{userOriginDescription}{serverInfo.Username}";
            else
                return GetCurrentWindowsUserName();
        }

        #region extension methods
        /// <summary>
        /// The same test as LoginClient.isLoginModeSupported: true if any listed flag is set, and
        /// false for an empty list.
        /// </summary>
        public static bool HasAnyLoginMode(this LoginMode supportedLoginType, params LoginMode[] loginModes)
        {
            return loginModes.Any(loginMode => supportedLoginType.HasFlag(loginMode));
        }

        public static bool IsSSOSupported(this LoginMode supportedLoginType)
        {
            return supportedLoginType.HasFlag(LoginMode.Sso);
        }

        /// <summary>
        /// An exact comparison, unlike IsSSOSupported: Sso|UserName is SSO-supported but not SSO.
        /// </summary>
        public static bool IsSSO(this LoginMode loginType)
        {
            return loginType == LoginMode.Sso;
        }

        public static bool IsOidcSupported(this LoginMode supportedLoginType)
        {
            return supportedLoginType.HasFlag(LoginMode.Oidc);
        }

        public static bool IsOidc(this LoginMode loginType)
        {
            return loginType == LoginMode.Oidc;
        }

        /// <summary>
        /// The checks run in order. Any value with the Sso flag, or exactly UserName, gets the
        /// Windows-user label; exactly Oidc gets the OIDC label; anything else, such as Ntlm, gets
        /// the regular label. So Sso|Oidc shows the Windows-user label.
        /// </summary>
        public static string GetDisplayedName(this LoginMode loginType)
        {
            if (IsSSOSupported(loginType) || loginType == LoginMode.UserName)
            {
                return RentaZoResourceManager.Instance.GetString("ManageLogins.AuthType.Regular.WinUser");
            }

            if (IsOidc(loginType))
            {
                return RentaZoResourceManager.Instance.GetString("ManageLogins.AuthType.Oidc");
            }

            return RentaZoResourceManager.Instance.GetString("ManageLogins.AuthType.Regular");
        }
        #endregion

        /// <summary>
        /// Returns the current project's local-copy creator only when the application has a
        /// local-copy project bound to the same server; otherwise it returns null.
        /// </summary>
        public static IForcedLoginUserData GetLocalCopyUserData(string serverUrl)
        {
            var serverKeyProvider = MSDependencyContainer.Instance.ServiceProvider.GetService<IServerKeyProvider>();
            var serverKey = serverKeyProvider.GetServerKey(serverUrl);

            IForcedLoginUserData localCopyData = null;

            // Server keys are compared instead of raw URLs, so two URLs with the same key count as
            // the same server.
            if (GlobalServiceManager.Instance.BaseServices.Application != null &&
                GlobalServiceManager.Instance.BaseServices.Application.CurrentProject != null &&
                GlobalServiceManager.Instance.BaseServices.Application.CurrentProject.IsLocalCopyProject &&
                 serverKey == serverKeyProvider.GetServerKey(GlobalServiceManager.Instance.BaseServices.Application.CurrentProject.ServerURLForServerProject))
            {
                // The cast throws InvalidCastException if the creator does not implement
                // IForcedLoginUserData.
                localCopyData = (IForcedLoginUserData)GlobalServiceManager.Instance.BaseServices.Application.CurrentProject.GetLocalCopyCreator();
            }

            return localCopyData;
        }
    }
}
