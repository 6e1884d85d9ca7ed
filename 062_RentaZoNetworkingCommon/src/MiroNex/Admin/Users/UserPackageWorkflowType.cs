/*
 * Three workflow modes, with no data contract attributes, unlike the enums around it.
 */
namespace RentaZo.Networking.Common.MiroNex.Admin.Users
{
    public enum UserPackageWorkflowType
    {
        Online = 0,
        Both = 1,
        PackagesOnly = 2
    }
}
