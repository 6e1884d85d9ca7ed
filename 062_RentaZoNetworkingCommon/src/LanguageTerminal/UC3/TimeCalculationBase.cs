/*
 * Time calculation bases; LoggedTime is 0, the default value.
 */
namespace RentaZo.Networking.Common.LanguageTerminal.UC3
{
	public enum TimeCalculationBase
	{
		LoggedTime,
		Estimation,
		TimeOverride
	}
}
