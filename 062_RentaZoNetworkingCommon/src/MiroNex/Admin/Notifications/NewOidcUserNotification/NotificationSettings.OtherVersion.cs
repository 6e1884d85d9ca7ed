/*
 * Mutable settings for new OIDC user notifications: a Show flag plus the recipient list, which the
 * service also exposes separately.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Admin.Notifications.NewOidcUserNotification
{
    [DataContract]
    public class NotificationSettings
    {
        [DataMember]
        public bool Show;
        [DataMember]
        public List<NotificationRecipient> Recipients;
    }
}
