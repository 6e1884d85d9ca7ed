/*
 * User sync outcome; Never is the 0 default, followed by Success and Failed.
 */
namespace RentaZo.Networking.Common.LanguageTerminal
{
	public enum SynchLTUsersResult
	{
		Never,
		Success,
		Failed
	}
}
