/*
 * Client callbacks for new push messages, given by server address and ids or as messages, plus
 * registration for push.
 */
namespace RentaZo.Security
{
    using RentaZo.Common;

    public interface IBroadcastMessagesClientHelper
    {
        void OnNewPushMessages(string serverAddress, int[] messageIds);

        void OnNewPushMessages(BroadcastMessage[] messages);

        void RegisterOnServerForPush(string serverAddress);
    }
}
