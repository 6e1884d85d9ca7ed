/*
 * States of an Oidc login: in progress, failed, or which kind of matching account exists; the
 * default is Authenticating.
 */
namespace RentaZo.Networking.Common.MiroNex.Authentication.Enums
{
    public enum OidcAuthenticationStatus
    {
        Authenticating,
        AuthenticationFailed,
        EnabledRentaZoUserAvailable,
        NoRentaZoUserAvailable,
        PotentialRentaZoUserAvailable,
        DisabledRentaZoUserAvailable,
        PendingRentaZoUserAvailable,
        RejectedRentaZoUserAvailable
    }
}
