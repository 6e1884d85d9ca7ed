/*
 * Lists the status values a gateway project can have.
 */
namespace RentaZo.Project.ServerProject.CMSGateway
{
	internal enum CGProjectStatus
	{
		New,
		InProgress,
		Warning,
		Cancelled,
		Completed,
		Delivered
	}
}
