/*
 * Holds four lookup-level names as camelCase string constants.
 */
namespace RentaZo.Common.Telemetry.Measurements {
	public static class MTLookupLevels {
		/// <summary>
		/// Being const, these values are built into each compiled caller, so changing one means
		/// rebuilding those callers.
		/// </summary>
		public const string Never = "never";
		public const string OnNoGoodTMMatch = "onNoGoodTMMatch";
		public const string OnNoExactTMMatch = "onNoExactTMMatch";
		public const string Always = "always";
	}
}
