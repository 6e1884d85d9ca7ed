/*
 * Holds a maximum recipient count as a settable int; the constructor accepts any value, including
 * zero or a negative number.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Admin.Notifications.NewOidcUserNotification
{
    [DataContract]
    public class NotificationSettings
    {
        [DataMember]
        public int MaxRecipientCount { get; set; }

        public NotificationSettings(int maxRecipientCount)
        {
            MaxRecipientCount = maxRecipientCount;
        }
    }
}
