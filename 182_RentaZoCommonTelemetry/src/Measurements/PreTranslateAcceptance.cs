/*
 * Holds four acceptance names as camelCase string constants.
 */
namespace RentaZo.Common.Telemetry.Measurements {
	public static class PreTranslateAcceptance {
		/// <summary>
		/// Default C# string equality is case-sensitive, so compared text must match this exact
		/// casing.
		/// </summary>
		public const string ExactMatch = "exactMatch";
		public const string GoodMatch = "goodMatch";
		public const string AnyMatch = "anyMatch";
		public const string ExactMatchWithContext = "exactMatchWithContext";
	}
}
