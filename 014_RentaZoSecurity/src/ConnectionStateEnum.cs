/*
 * Connection states: Unknown, Connected, Reestablishing and Disconnected.
 */
namespace RentaZo.Security
{
	internal enum ConnectionStateEnum
	{
		Unknown,
		Connected,
		Reestablishing,
		Disconnected,
	}
}
