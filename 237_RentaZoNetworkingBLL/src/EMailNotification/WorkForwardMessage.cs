/*
 * Notification for work forwarded to a user. Deadline and PreviousRole fill the {deadline} and
 * {previous_role} placeholders. The body and subject texts come from the notification resources
 * under the Message.WorkForward keys.
 */
using RentaZo.Common;

namespace RentaZo.Networking.BLL.EMailNotification
{
    public class WorkForwardMessage : NotificationMessageBase
    {
        #region Variables to place in skeleton

        /// <summary>
        /// {deadline}
        /// </summary>
        [PlaceHolder("{deadline}")]
        public string Deadline { get; set; }
        /// <summary>
        /// {previous_role}
        /// </summary>
        [PlaceHolder("{previous_role}")]
        public string PreviousRole { get; set; }
        #endregion

        /// <summary>
        /// Deadline and PreviousRole stay null until the caller sets them.
        /// </summary>
        public WorkForwardMessage()
            : base()
        { }

        protected override void LoadSkeleton()
        {
            RentaZoResourceManager rm = RentaZoResourceManager.Instance;
            // The resource text is the skeleton into which the placeholder properties are
            // substituted.
            Skeleton = rm.GetNotificationString("Message.WorkForward.Body");
        }

        protected override void LoadSubject()
        {
            RentaZoResourceManager rm = RentaZoResourceManager.Instance;
            Subject = rm.GetNotificationString("Message.WorkForward.Subject");
        }
    }
}
