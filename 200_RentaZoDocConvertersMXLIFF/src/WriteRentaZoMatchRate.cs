/*
 * Two match rate choices: write its own, or keep the source's.
 */
namespace RentaZo.DocConverters.MXLIFF
{
	public enum WriteRentaZoMatchRate
	{
		WriteMyMatchRate,
		KeepMatchRateFromSource
	}
}
