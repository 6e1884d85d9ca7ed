/*
 * An internal list of roles; Translator is zero, so it is the default.
 */
namespace RentaZo.Networking.BLL.EMailNotification
{
	enum RoleTypes
	{
		Translator,
		Reviewer1,
		Reviewer2,
		Unknown
	}
}
