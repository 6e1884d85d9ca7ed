/*
 * Project roles with the explicit values 1000, 2000 and 3000; none of them is 0.
 */
namespace RentaZo.Networking.Common.LanguageTerminal.UC3
{
	public enum UC3ProjectActivities
	{
		Translator = 1000,
		Reviewer1 = 2000,
		Reviewer2 = 3000
	}
}
