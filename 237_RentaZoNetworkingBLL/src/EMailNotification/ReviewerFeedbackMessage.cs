/*
 * Supplies the feedback-to-translator email's body template and subject from the notification
 * resources. It adds a PreviousRole value that fills the {previous_role} placeholder.
 */
using RentaZo.Common;
using RentaZo.Networking.Common.EMailNotification;

namespace RentaZo.Networking.BLL.EMailNotification
{
	public class ReviewerFeedbackMessage : NotificationMessageBase
	{
		/// <summary>
		/// The previous role.
		/// </summary>
		[PlaceHolder("{previous_role}")]
		public string PreviousRole { get; set; }

		public ReviewerFeedbackMessage() { }

		/// <summary>
		/// Skeleton and Subject are filled from fixed resource keys, so changing the wording means
		/// editing those resources.
		/// </summary>
		protected override void LoadSkeleton()
		{
			var resManager = RentaZoResourceManager.Instance;
			this.Skeleton = resManager.GetNotificationString("Message.ReviewerFeedback.Body");
		}

		protected override void LoadSubject()
		{
			var resManager = RentaZoResourceManager.Instance;
			this.Subject = resManager.GetNotificationString("Message.ReviewerFeedback.Subject");
		}
	}
}
