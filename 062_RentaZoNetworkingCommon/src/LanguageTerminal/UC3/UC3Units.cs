/*
 * Units, with Character as 0, followed by Word and Hours.
 */
namespace RentaZo.Networking.Common.LanguageTerminal.UC3
{
	public enum UC3Units
	{
		Character,
		Word,
		Hours
	}
}
