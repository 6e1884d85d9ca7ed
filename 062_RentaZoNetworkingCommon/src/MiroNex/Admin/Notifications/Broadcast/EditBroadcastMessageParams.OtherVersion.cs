/*
 * Request body for EditBroadcastMessage holding the new state of one broadcast message; all fields
 * are public and writable, and there is no constructor.
 */
using System;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Admin.Notifications.Broadcast
{
    [DataContract]
    public class EditBroadcastMessageParams
    {
        [DataMember]
        public bool Show;

        [DataMember]
        public bool ShowDate;

        /// <summary>
        /// Nothing here ensures DateFrom precedes DateTo or fixes their DateTimeKind.
        /// </summary>
        [DataMember]
        public DateTime DateFrom;

        [DataMember]
        public DateTime DateTo;

        [DataMember]
        public BroadcastMessageType Type;

        [DataMember]
        public string Title;

        [DataMember]
        public string Message;

        [DataMember]
        public string DetailsUrl;

        [DataMember]
        public Guid[] GroupIds;

        [DataMember]

        public bool EnableEmailNotifications;
    }
}
