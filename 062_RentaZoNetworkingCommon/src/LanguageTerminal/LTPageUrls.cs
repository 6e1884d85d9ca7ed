/*
 * Named pages; Languages is 0, the default value.
 */
namespace RentaZo.Networking.Common.LanguageTerminal
{
	public enum LTPageUrls
	{
		Languages,
		PricingStrategies,
		Subjects,
		Units,
	}
}
