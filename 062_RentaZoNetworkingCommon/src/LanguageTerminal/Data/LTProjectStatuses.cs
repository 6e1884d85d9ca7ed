/*
 * Project lifecycle statuses; Active is 0, the default.
 */
namespace RentaZo.Networking.Common.LanguageTerminal.Data
{
	public enum LTProjectStatuses
	{
		Active,
		Cancelled,
		Closed,
		Deleted
	}
}
