/*
 * Extension predicates that classify a default unit. The weighted and the total checks each accept
 * the character and word variants, and any other unit returns false for both.
 */
namespace RentaZo.Networking.Common.LanguageTerminal.UC3
{
	public static class UC3DefaultUnitExtensions
	{
		public static bool IsWeightedCount(this UC3DefaultUnit defaultUnit)
		{
			return defaultUnit == UC3DefaultUnit.WeightedCharacterCount || defaultUnit == UC3DefaultUnit.WeightedWordCount;
		}

		public static bool IsTotalCount(this UC3DefaultUnit defaultUnit)
		{
			return defaultUnit == UC3DefaultUnit.TotalCharacterCount || defaultUnit == UC3DefaultUnit.TotalWordCount;
		}
	}
}
