/*
 * Three user kinds; None is zero, so the default value is None.
 */
namespace RentaZo.Networking.Common.LanguageTerminal
{
	public enum LTUserType
	{
		None,
		Login,
		Vendor
	}
}
