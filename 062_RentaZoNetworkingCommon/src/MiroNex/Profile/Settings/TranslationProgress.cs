/*
 * Progress unit; Segments is value 0 and the default.
 */
namespace RentaZo.Networking.Common.MiroNex.Profile.Settings
{
	public enum TranslationProgress
	{
		Segments,
		Words,
		Characters
	}
}
