using System;

namespace RentaZo.Networking.Common.BroadcastMessages
{
    /// <summary>The created message, and the server job that delivers it (if any) or the number of users it reached.</summary>
    [Serializable]
    public class NewBroadcastMessageResult
    {
        public Guid? JobIdIfAny;
        public int DeliveredToNUsers;
        public MessageDetails NewMessage;
    }
}
