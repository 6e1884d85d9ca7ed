/*
 * Server contract that lists the ids of currently active push messages.
 */
namespace RentaZo.Security
{
    public interface IBroadcastMessagesServerHelper
    {
        int[] ListActivePushMessageIds();
    }
}
