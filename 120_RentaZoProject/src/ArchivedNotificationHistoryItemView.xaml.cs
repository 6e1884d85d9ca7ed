/*
 * Turns one archived e-mail history record into display strings for a WPF item view; the user
 * control itself only loads its XAML. The view model reads the record once in its constructor.
 * There it picks the main recipient, captures the current culture's date format and loads the two
 * "not sent" texts. Its properties then map the status to a date or a text, and build a resource
 * key for the message type.
 */
using RentaZo.Common;
using RentaZo.Networking.Common.EMailNotification;
using RentaZo.Utils.Gui;
using System.Globalization;
using System.Threading;
using System.Windows.Controls;

namespace RentaZo.Project
{
    /// <summary>
    /// Interaction logic for ArchivedNotificationHistoryItemView.xaml
    /// </summary>
    [NonLocalized]
    public partial class ArchivedNotificationHistoryItemView : UserControl
    {
        public ArchivedNotificationHistoryItemView()
        {
            InitializeComponent();
        }
    }

    internal class ArchivedNotificationHistoryItemViewModel
    {
        readonly string dateTimeFormat;
        readonly DateTimeFormatInfo formatInfo;
        readonly string notSent;
        readonly string notSentMissingEMail;
        ArchivedRecipientInfo archivedRecipientInfo;
        ArchivedEmailHistoryInfo ArchivedEmailHistoryInfo { get; }

        public ArchivedNotificationHistoryItemViewModel(ArchivedEmailHistoryInfo archivedEmailHistoryInfo)
        {
            ArchivedEmailHistoryInfo = archivedEmailHistoryInfo;
            // Takes the first recipient that is not a CC copy; if Find yields null, Recipient
            // returns null through the ?. operator.
            archivedRecipientInfo = archivedEmailHistoryInfo.Recipients.Find(i => !i.IsCC);

            // The culture is read once here, so every later SendDate call uses the same format
            // even if the thread culture changes; in en-US this gives "M/d/yyyy h:mm tt".
            formatInfo = Thread.CurrentThread.CurrentCulture.DateTimeFormat;
            dateTimeFormat = formatInfo.ShortDatePattern + " " + formatInfo.ShortTimePattern;

            notSent = RentaZoResourceManager.Instance.GetTrickyString("NotificationHistoryItemView.Message.NotSent");
            notSentMissingEMail = RentaZoResourceManager.Instance.GetTrickyString("NotificationHistoryItemView.Message.NotSentMissingEMail");
        }

        public string SendDate
        {
            get 
            {
                // Only a Sent record shows a date, and it relies on SendDate having a value in
                // that case; it is converted to local time before formatting.
                switch (ArchivedEmailHistoryInfo.Status)
                {
                    case RentaZo.Security.EMailMessageStatus.MissingEMail:
                        return notSentMissingEMail;
                    case RentaZo.Security.EMailMessageStatus.Sent:
                        return ArchivedEmailHistoryInfo.SendDate.Value.ToLocalTime().ToString(dateTimeFormat, formatInfo);
                    default:
                        return notSent;
                }
            }
        }
        public string Recipient
        {
            get { return archivedRecipientInfo?.EmailAddress; }
        }
        public string Subject
        {
            get { return ArchivedEmailHistoryInfo.Subject; }
        }
        public string MessageType
        {
            // The resource key is built from the type's Id, so an Id of 5 looks up
            // "NotificationMessageTypes.5".
            get { return RentaZoResourceManager.Instance.GetNotificationString($"NotificationMessageTypes.{ArchivedEmailHistoryInfo.MessageType.Id}"); }
        }
    }
}
