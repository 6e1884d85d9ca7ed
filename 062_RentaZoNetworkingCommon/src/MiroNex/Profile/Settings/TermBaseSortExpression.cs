/*
 * Term base sort key; Name is value 0 and the default.
 */
namespace RentaZo.Networking.Common.MiroNex.Profile.Settings
{
	public enum TermBaseSortExpression
	{
		Name,
		LastModified,
		Entries,
		Languages
	}
}
