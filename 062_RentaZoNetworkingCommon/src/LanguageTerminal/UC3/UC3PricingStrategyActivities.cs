/*
 * Pricing strategy activities; Any is 0 and ProjectOverride comes last.
 */
namespace RentaZo.Networking.Common.LanguageTerminal.UC3
{
	public enum UC3PricingStrategyActivities
	{
		Any,
		Review1,
		Review2,
		Translation,
		ProjectOverride
	}
}
