/*
 * Same members and order as the Admin.Users.Enums version, without data contract attributes.
 */
namespace RentaZo.Networking.Common.MiroNex.Authentication.Enums
{
    public enum OriginType
    {
        Local,
        AD,
        SAM,
        LT,
        Desktop,
        Oidc
    }
}
