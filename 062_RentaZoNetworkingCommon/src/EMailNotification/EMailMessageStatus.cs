namespace RentaZo.Networking.Common.EMailNotification
{
    /// <summary>
    /// Where an e-mail of the notification history stands; stored as a single byte.
    /// </summary>
    public enum EMailMessageStatus
    {
        ConfiguringRecipients, InQueue, Sent, SendError, MissingEMail, NotSentMissingEMail, Unsendable, Temp_RepairError
    }
}
