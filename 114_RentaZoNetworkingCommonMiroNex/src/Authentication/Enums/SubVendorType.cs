/*
 * Sub-vendor role of a user; None is 0 and so is the default.
 */
namespace RentaZo.Networking.Common.MiroNex.Authentication.Enums
{
    public enum SubVendorType
    {
        None,
        Manager,
        User
    }
}
