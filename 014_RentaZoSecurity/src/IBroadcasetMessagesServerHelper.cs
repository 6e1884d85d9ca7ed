/*
 * Contract that returns the ids of currently active push messages.
 */
namespace RentaZo.Security
{
    public interface IBroadcasetMessagesServerHelper
    {
        int[] ListActivePushMessageIds();
    }
}
