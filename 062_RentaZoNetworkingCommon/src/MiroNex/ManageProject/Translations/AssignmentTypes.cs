/*
 * Plain enum without data contract attributes; SingleUser is the zero default.
 */
namespace RentaZo.Networking.Common.MiroNex.ManageProject.Translations
{
	public enum AssignmentTypes
	{
		SingleUser,
		GroupSourcing,
		FirstAccept,
		SubvendorGroup,
	}
}
