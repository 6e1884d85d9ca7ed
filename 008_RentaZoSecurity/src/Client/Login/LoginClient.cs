using RentaZo.Common.Telemetry.Configuration;
using RentaZo.Security.Client.Login.Oidc;
using System;

namespace RentaZo.Security.Client.Login
{
    /// <summary>
    /// HasAllInformation shows whether the other members are filled in enough to force a login.
    /// </summary>
    public interface IForcedLoginUserData
    {
        String Username { get; }
        String DisplayedName { get; }
        String OriginDescription { get; }
        OriginType? UserOriginType { get; }

        bool HasAllInformation { get; }
    }

    /// <summary>
    /// Login mode - bits that can be used to crete proper authentication dialog
    /// </summary>
    [Flags]
    public enum LoginMode
    {
        /// <summary>
        /// Nothing is supported
        /// </summary>
        None = 0,
        /// <summary>
        /// Single sign on
        /// </summary>
        SSO = 1,
        /// <summary>
        /// User name with windows user
        /// </summary>
        UserNameWithWinUser = 2,
        /// <summary>
        /// User name with rentazo user
        /// </summary>
        UserNameWithRentazoUser = 4,
        /// <summary>
        /// Language Terminal
        /// </summary>
        [Obsolete("Language Terminal is not supported anymore")]
        LT = 8,
        /// <summary>
        /// OpenID Connect
        /// </summary>
        Oidc = 16
    };

    /// <summary>
    /// serverLoginInfo is optional and defaults to null.
    /// </summary>
    public interface ILoginClient
    {
        IAuthenticationProvider AuthenticationProvider { get; }
        bool LoginRequired();
        LoginResult Login(ClientLoginParam loginParam, ServerLoginInfo serverLoginInfo = null);
        string ServerUrl { get; }
        LoginMode GetAuthenticationOptions();
    }

    public interface ILoginClientFactory
    {
        ILoginClient CreateLoginClient(string url);
        ILoginClient CreateLoginClient(IAuthenticationProvider authProvider);
    }
}
