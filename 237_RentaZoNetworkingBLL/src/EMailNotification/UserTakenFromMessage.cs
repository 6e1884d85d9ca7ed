using System;
using RentaZo.Common;

namespace RentaZo.Networking.BLL.EMailNotification {
    /// <summary>
    /// Email telling a user that a document was taken from them (the counterpart of
    /// UserAssignedToMessage). In no part of the first commit: written from its callers
    /// (the message factory and AssignmentChange, which fill {previous_role} besides the base
    /// placeholders).
    /// </summary>
    [Serializable]
    public class UserTakenFromMessage : NotificationMessageBase {
        [PlaceHolder("{previous_role}")]
        public string PreviousRole { get; set; }

        protected override void LoadSkeleton() {
            RentaZoResourceManager manager = RentaZoResourceManager.Instance;
            this.Skeleton = manager.GetNotificationString("Message.TakenFrom.Body");
        }

        protected override void LoadSubject() {
            RentaZoResourceManager manager = RentaZoResourceManager.Instance;
            this.Subject = manager.GetNotificationString("Message.TakenFrom.Subject");
        }
    }
}
