using RentaZo.Networking.BLL.EMailNotification;
using Xunit;

namespace RentaZo.Tests
{
    public class NotificationMessageTests
    {
        // A notification is queued as the message's XML; the sender rebuilds it from that XML and
        // fills the template: the subclass's and the base's placeholders, an unset one emptied.
        [Fact]
        public void QueuedMessageFillsItsTemplate()
        {
            var message = (WorkForwardMessage)new NotificationMessageFactory().CreateMessage(MessageTypes.WorkForward);
            message.FullUserName = "Ann Lee";
            message.ProjectName = "Manual";
            message.Deadline = "2024-05-01";
            message.PreviousRole = "Translator";

            var queued = Assert.IsType<WorkForwardMessage>(NotificationMessageBase.GetObjectFromXml(message.GetXmlFromObject()));
            queued.Skeleton = "Dear {full_user_name}, {project_name}{document_name} comes from the {previous_role}, due {deadline}.";

            Assert.Equal("Dear Ann Lee, Manual comes from the Translator, due 2024-05-01.", queued.CreateMessageBody());
        }
    }
}
