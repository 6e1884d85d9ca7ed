/*
 * Three roles, numbered from zero: Admin, ProjectManager, Vendor.
 */
namespace RentaZo.Networking.Common.LanguageTerminal
{
	public enum LTRole
	{
		Admin,
		ProjectManager,
		Vendor
	}
}
