/*
 * Workflow choice for a user; values are 0, 1 and 2 in declaration order.
 */
namespace RentaZo.Networking.Common.MiroNex.Admin.Users.Enums
{
	public enum UserPackageWorkflowType
	{
		Online,
		Both,
		PackagesOnly
	}
}
