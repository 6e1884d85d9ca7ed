/*
 * Wraps one recipient email address in a data contract; the constructor stores the string without
 * any format or null check.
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
