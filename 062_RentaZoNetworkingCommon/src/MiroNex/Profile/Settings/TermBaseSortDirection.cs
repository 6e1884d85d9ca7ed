/*
 * Sort direction for term bases; ASC is the zero default.
 */
namespace RentaZo.Networking.Common.MiroNex.Profile.Settings
{
	public enum TermBaseSortDirection
	{
		ASC,
		DESC
	}
}
