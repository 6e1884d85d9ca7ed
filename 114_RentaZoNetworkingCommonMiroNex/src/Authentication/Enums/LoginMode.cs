/*
 * Login methods as combinable bits; SSO | Oidc gives 17, and None is 0.
 */
using System;

namespace RentaZo.Networking.Common.MiroNex.Authentication.Enums
{
    [Flags]
    public enum LoginMode
    {
        None = 0,
        SSO = 1,
        UserNameWithWinUser = 2,
        UserNameWithRentazoUser = 4,
        LT = 8,
        Oidc = 16
    }
}
