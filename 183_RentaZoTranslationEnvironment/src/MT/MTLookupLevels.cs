/*
 * Four lookup level names as lower camel case string constants.
 */
namespace RentaZo.TranslationEnvironment.MT
{
	public static class MTLookupLevels
	{
		public const string Never = "never";
		public const string OnNoGoodTMMatch = "onNoGoodTMMatch";
		public const string OnNoExactTMMatch = "onNoExactTMMatch";
		public const string Always = "always";
	}
}
