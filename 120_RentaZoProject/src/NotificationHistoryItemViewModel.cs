/*
 * Wraps one e-mail notification record for display, based on its first non-CC recipient. Its send
 * date text depends on the message status, and its type label comes from a notification resource
 * key. Two commands either show the message in a viewer dialog or save a project file for the
 * recipient through a save dialog. The date format and status texts are read once in the
 * constructor from the current thread's culture and the resources.
 */
using System;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using GalaSoft.MvvmLight.Command;
using Bridarix.Utils;
using RentaZo.Common;
using RentaZo.Networking.Common.EMailNotification;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Networking.Common.ServerProject.ProjectFile;
using RentaZo.Project.ServerProject;
using RentaZo.Security;

namespace RentaZo.Project
{
    class NotificationHistoryItemViewModel
    {
        private readonly EMailHistoryInfo historyItem;
        private readonly ClientServerProjectDetailedInfo projectDetailedInfo;
        /// <summary>
        /// Null when every recipient is a CC, so the properties and download fall back to empty
        /// values.
        /// </summary>
        private RecipientInfo recipientInfo;

        private System.Globalization.DateTimeFormatInfo formatInfo;
        private string dateTimeFormat;

        private string inQueueRes;
        private string notSent;
        private string notSentMissingEMail;

        public RelayCommand ShowMessageCommand { get; private set; }

        public RelayCommand DownloadAttachmentCommand { get; private set; }

        public NotificationHistoryItemViewModel(EMailHistoryInfo historyItem, ClientServerProjectDetailedInfo projectDetailedInfo)
        {
            this.historyItem = historyItem;
            this.projectDetailedInfo = projectDetailedInfo;
            this.recipientInfo = historyItem.Recipients.Find(x => !x.IsCC);

            var thisThread = Thread.CurrentThread;
            formatInfo = thisThread.CurrentCulture.DateTimeFormat;
            // Built from the culture at construction, e.g. a short date "M/d/yyyy" and a short
            // time "h:mm tt" give "M/d/yyyy h:mm tt"; later culture changes are not picked up.
            dateTimeFormat = formatInfo.ShortDatePattern + " " +  formatInfo.ShortTimePattern;

            inQueueRes = RentaZoResourceManager.Instance.GetTrickyString("NotificationHistoryItemView.Message.InQueue");
            notSent = RentaZoResourceManager.Instance.GetTrickyString("NotificationHistoryItemView.Message.NotSent");
            notSentMissingEMail = RentaZoResourceManager.Instance.GetTrickyString("NotificationHistoryItemView.Message.NotSentMissingEMail");

            this.ShowMessageCommand = new RelayCommand(showMessageCommandExecute, () => { return true; });
            this.DownloadAttachmentCommand = new RelayCommand(downloadAttachmentCommandExecute, () => { return true; });
        }

        public string SendDate
        {
            get {

                switch (historyItem.Status)
                {
                    case EMailMessageStatus.InQueue:
                        return inQueueRes;
                    case EMailMessageStatus.Sent:
                        // A Sent record must carry a send date; reading Value on an empty nullable
                        // throws InvalidOperationException.
                        var sendDate = historyItem.SendDate.Value;
                        sendDate = sendDate.ToLocalTime();
                        return sendDate.ToString(dateTimeFormat);
                    case EMailMessageStatus.NotSentMissingEMail:
                        return notSentMissingEMail;
                    // Any status other than the three listed is shown as not sent.
                    default:
                        return notSent;
                }
            }
        }

        public string Recipient
        {
            get
            {
                // Empty when there is no recipient or it has no user name; otherwise the name,
                // followed by the address in parentheses when an address is present.
                if (recipientInfo == null || String.IsNullOrEmpty(recipientInfo.UserName))
                    return String.Empty;
                return recipientInfo.UserName + (!String.IsNullOrEmpty(recipientInfo.EMailAddress) ? " (" + recipientInfo.EMailAddress + ")" : String.Empty);
            }
        }

        public string RecipientRole
        {
            get { return recipientInfo == null || String.IsNullOrEmpty(recipientInfo.Role) ? "n/a" : recipientInfo.Role; }
        }

        public string MessageType
        {
            get
            {
                // The key uses the message type id, e.g. id 5 gives "NotificationMessageTypes.5".
                return RentaZoResourceManager.Instance.GetNotificationString(
                    string.Format("{0}.{1}", "NotificationMessageTypes", historyItem.MessageType.Id));
            }
        }

        public bool HasAttachment
        {
            get { return historyItem.HasAttachment; }
        }

        private void showMessageCommandExecute()
        {
            // The dialog is modal and disposed as soon as it closes.
            using (var dlg = new NotificationViewer(historyItem, projectDetailedInfo.ServerUrl))
            {
                dlg.ShowDialog();
            }
        }

        private void downloadAttachmentCommandExecute()
        {
            using (var saveFileDialog = new SaveFileDialog())
            {
                saveFileDialog.DefaultExt = "mqdf";
                saveFileDialog.Filter = RentaZoResourceManager.Instance.GetString("NotificationHistoryItemViewModel.SaveMQDFFile.FilterText");                
                saveFileDialog.AddExtension = true;
                saveFileDialog.RestoreDirectory = true;
                saveFileDialog.Title = RentaZoResourceManager.Instance.GetString("NotificationHistoryItemViewModel.SaveMQDFFile.Title");
                saveFileDialog.FileName = projectDetailedInfo.Name;
                if (saveFileDialog.ShowDialog() == DialogResult.OK)
                {
                    // The file holds the project GUID, the server URL and the recipient's user
                    // name, which is empty without a recipient.
                    var mqdfFile = new RentaZo.Networking.Common.ServerProject.ProjectFile.ProjectFile(projectDetailedInfo.ServerProjectInfo.Guid,
                        projectDetailedInfo.ServerUrl, recipientInfo != null ? recipientInfo.UserName : string.Empty);
                    using (MemoryStream bfMemStream = SerializationHelper.SerializeXMLToMemory(mqdfFile))
                    {
                        // This reads the dialog's CheckPathExists option, which defaults to true,
                        // rather than testing the chosen path.
                        if (saveFileDialog.CheckPathExists)
                        {
                            // FileMode.Create overwrites an existing file at the chosen path.
                            using (var fileStream = new FileStream(saveFileDialog.FileName, FileMode.Create, FileAccess.Write))
                            {
                                bfMemStream.WriteTo(fileStream);
                            }
                        }
                    }
                }
            }
        }
    }
}
