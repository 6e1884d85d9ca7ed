/*
 * Builds the distribution notification message. The body skeleton and subject are read by key from
 * the shared RentaZoResourceManager instance. Deadline is tagged with the {deadline} placeholder
 * token.
 */
using RentaZo.Networking.Common;
using RentaZo.Networking.DAL;
using RentaZo.Common;

namespace RentaZo.Networking.BLL.EMailNotification {
    public class DistributionMessage : NotificationMessageBase {
        [PlaceHolder("{deadline}")]
        public string Deadline { get; set; }

        #region constructor
        public DistributionMessage()
        { }
        #endregion

        #region implement abstract method
        /// <summary>
        /// Assigns Skeleton from the Message.Distribution.Body resource string.
        /// </summary>
        protected override void LoadSkeleton() {
            RentaZoResourceManager manager = RentaZoResourceManager.Instance;
            this.Skeleton = manager.GetNotificationString("Message.Distribution.Body");
        }

        protected override void LoadSubject() {
            RentaZoResourceManager manager = RentaZoResourceManager.Instance;
            this.Subject = manager.GetNotificationString("Message.Distribution.Subject");
        }
        #endregion
    }
}
