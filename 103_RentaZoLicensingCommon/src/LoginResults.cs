/*
 * Outcomes of a login attempt; Success is the only non-failure value.
 */
namespace RentaZo.Licensing.Common
{
	public enum LoginResults
	{
		InvalidLoginTicket = 0,
		InvalidPassword = 1,
		Success = 2,
	}
}
