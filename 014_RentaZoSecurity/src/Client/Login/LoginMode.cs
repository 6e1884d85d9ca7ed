using System;

namespace RentaZo.Security.Client.Login
{
    /// <summary>
    /// A flags enum: the values are powers of two and may be combined to list several supported
    /// modes. None is 0, which means no mode.
    /// </summary>
    [Flags]
    public enum LoginMode
    {
        None = 0,
        SSO = 0x01,
        UserNameWithWinUser = 0x02,
        UserNameWithRentazoUser = 0x04,
        LT = 0x08,
        Oidc = 0x10,
        // The names the client's login code (LoginClient, LoginHelper, ClientSessionManagerLogic, ServerInfo,
        // login dialog settings) uses: Windows-account login is SSO, user name and password is either a Windows
        // account's (Ntlm) or a rentaZo user's.
        NotSpecified = None,
        Auto = None,
        Sso = SSO,
        Windows = SSO,
        SessionKey = SSO,
        ExternalIdP = SSO,
        Ntlm = UserNameWithWinUser,
        GeneralUsernamePassword = UserNameWithWinUser,
        UserName = UserNameWithRentazoUser,
        LocalUsernamePassword = UserNameWithRentazoUser,
        ManagedLogin = UserNameWithRentazoUser,
        Normal = UserNameWithWinUser | UserNameWithRentazoUser,
        ManagedOidc = Oidc,
        OIDC = Oidc,
        // 147's LoginControl: Windows login, a rentaZo user's password (no origin description), a domain user's (with one)
        Negotiate = SSO,
        UsernamePwd = UserNameWithRentazoUser,
        UsernamePwdHashed = UserNameWithWinUser
    }
}
