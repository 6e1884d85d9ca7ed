/*
 * A byte-backed list of notification kinds with explicit values. Value 4 is skipped, so a stored 4
 * matches no named member.
 */
using RentaZo.Networking.Common;
using System.Xml.Xsl;
using RentaZo.Common;
using System.Net.NetworkInformation;
using RentaZo.MTInterfaces;
using RentaZo.Networking.DAL;

namespace RentaZo.Networking.BLL.EMailNotification
{
	public enum NotificationMessageTypes : byte
	{
		Disribution = 0,
		UserAssignedTo = 1,
		UserTakenFrom = 2,
		UserNotifiedDelivery = 3,		
		PMDocumentStatusChange = 5,
		PMProjectStatusChange = 6,
		WorkflowSatusChanged = 7,
		DeadlineChanged = 8,
		WorkReturn = 9
	}
}
