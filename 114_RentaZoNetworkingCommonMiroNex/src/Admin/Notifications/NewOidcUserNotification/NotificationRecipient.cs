/*
 * Wraps one recipient email address; the constructor stores it without format checks, and no
 * parameterless constructor is declared.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Admin.Notifications.NewOidcUserNotification
{
    [DataContract]
    public class NotificationRecipient
    {
        [DataMember]
        public string EmailAddress { get; set; }

        public NotificationRecipient(string emailAddress)
        {
            EmailAddress = emailAddress;
        }
    }
}
