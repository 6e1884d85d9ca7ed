/*
 * Lists three statuses: unconfirmed, confirmed and pre-translated.
 */
namespace RentaZo.DocConverters.MXLIFF
{
	public enum TmOriginSegmentsStatus
	{
		Unconfirmed,
		Confirmed,
		PreTranslated
	}
}
