/*
 * Represents a deadline-change notification. It carries the new and previous deadline as strings
 * tagged with placeholder markers. Its body and subject text come from the notification resources
 * through the shared resource manager instance.
 */
using System.Net.Mail;
using RentaZo.Common;

namespace RentaZo.Networking.BLL.EMailNotification
{
    public class DeadlineChangeMessage : NotificationMessageBase
    {
        /// <summary>
        /// The attribute ties this property to the "{deadline}" marker in the loaded body text.
        /// </summary>
        [PlaceHolder("{deadline}")]
        public string Deadline { get; set; }

        [PlaceHolder("{previous_deadline}")]
        public string PreviousDeadline { get; set; }

        public DeadlineChangeMessage() : base() { }

        protected override void LoadSkeleton()
        {
            RentaZoResourceManager rm = RentaZoResourceManager.Instance;
            Skeleton = rm.GetNotificationString("Message.DeadlineChange.Body");
        }

        protected override void LoadSubject()
        {
            RentaZoResourceManager rm = RentaZoResourceManager.Instance;
            Subject = rm.GetNotificationString("Message.DeadlineChange.Subject");
        }
    }
}
