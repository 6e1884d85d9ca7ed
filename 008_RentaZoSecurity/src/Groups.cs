using System;

namespace RentaZo.Security
{
    /// <summary>
    /// Only Local has a fixed number; the others follow by position, Oidc being 5.
    /// </summary>
    [Serializable]
    public enum OriginType { Local = 0, AD, SAM, LT, Desktop, Oidc,
        // The names the client's login code (LoginClient, ClientSessionManagerLogic, ServerInfo) uses.
        Cloud,
        Ntlm = AD, LDAP = AD, Ldap = AD, Project = Local, OidcIdp = Oidc, LightweightPm = Desktop,
        // 147's LoginControl: the program's own users, Windows (local account) users, identity-provider users, and an origin not known
        Internal = Local, WindowsOS = SAM, OpenIdConnect = Oidc,
        // 147's AccountExtensions: Windows users and groups, identity-provider accounts, the desktop's own (client) accounts.
        WindowsUser = SAM, WindowsGroup = AD, OpenIDConnect = Oidc, Client = Desktop,
        Unknown = 7,
        // 120's project users: a user with no server account (None), NTLM and Azure (identity provider) accounts, guests.
        None = Unknown, WindowsNtlm = AD, Azure = Oidc, Guest = 8,
        // 120's server project user provider: a user of the server's own user store.
        LocalUser = Local,
        // 120's dashboard user list (UserViewModel): a server account, a group, a role the workflow implies, a built-in account.
        Server = 9, Group = 10, ImpliedRole = 11, BuiltIn = 12 };

    public enum SubVendorType
    {
        None = 0,
        Manager = 1,
        User = 2,
        // The names ClientSessionManagerLogic uses.
        NotSupported = None,
        SubVendorManager = Manager,
        // 147's AccountExtensions: the sub-vendor's own (client) account and its resource users.
        Client = Manager, Resource = User,
        // 120's ServerProjectDocument: a sub-vendor's admin, and its plain users.
        Admin = Manager, SubVendor = User
    }
}
