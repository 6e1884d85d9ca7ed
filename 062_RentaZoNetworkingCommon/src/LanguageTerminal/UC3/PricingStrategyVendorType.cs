/*
 * Vendor scope of a pricing strategy; Normal is the 0 default.
 */
namespace RentaZo.Networking.Common.LanguageTerminal.UC3
{
	public enum PricingStrategyVendorType
	{
		Normal,
		Any,
		AnyInHouse,
		AnyExternal
	}
}
