/*
 * Builds the assigned-to notification message, marked Serializable. The body skeleton and subject
 * are read by key from the shared RentaZoResourceManager instance. Deadline and PreviousRole are
 * tagged with the {deadline} and {previous_role} placeholder tokens.
 */
using System;

using RentaZo.Networking.Common;
using RentaZo.Networking.DAL;
using RentaZo.Common;

namespace RentaZo.Networking.BLL.EMailNotification {
    [Serializable]
    public class UserAssignedToMessage : NotificationMessageBase {
        [PlaceHolder("{deadline}")]
        public string Deadline { get; set; }

        /// <summary>
        /// Unlike the distribution message, this message also carries the previous role.
        /// </summary>
        [PlaceHolder("{previous_role}")]
        public string PreviousRole { get; set; }

        #region constructor
        public UserAssignedToMessage() 
        { }
        #endregion

        #region implement abstract method
        protected override void LoadSkeleton() {
            RentaZoResourceManager manager = RentaZoResourceManager.Instance;
            this.Skeleton = manager.GetNotificationString("Message.AssignedTo.Body");
        }

        /// <summary>
        /// Subject comes from the Message.AssignedTo.Subject resource key.
        /// </summary>
        protected override void LoadSubject() {
            RentaZoResourceManager manager = RentaZoResourceManager.Instance;
            this.Subject = manager.GetNotificationString("Message.AssignedTo.Subject");
        }
        #endregion
    }
}
