/*
 * Default counting units, either total or weighted, in words or in characters.
 */
namespace RentaZo.Networking.Common.LanguageTerminal.UC3
{
	public enum UC3DefaultUnit
	{
		TotalWordCount,
		TotalCharacterCount,
		WeightedWordCount,
		WeightedCharacterCount
	}
}
