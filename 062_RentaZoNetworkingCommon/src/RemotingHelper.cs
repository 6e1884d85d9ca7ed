/*
 * Declares an internal class that has no members.
 */
namespace RentaZo.Networking.Common
{
    class RemotingHelper
    {
	}
}
