/*
 * Holds a maximum recipient count; the constructor accepts any int, including zero or negative
 * values, with no range check.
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
