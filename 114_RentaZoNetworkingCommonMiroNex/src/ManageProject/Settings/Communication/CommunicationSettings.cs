/*
 * Groups the chat options and email options into one communication section. Both are stored by
 * reference behind private setters with no null check, so either may be null.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.Communication
{
    [DataContract]
    public class CommunicationSettings
    {
        [DataMember]
        public ChatAndDiscussionOptions ChatAndDiscussionOptions { get; private set; }

        [DataMember]
        public EmailOptions EmailOptions { get; private set; }

        public CommunicationSettings(ChatAndDiscussionOptions chatAndDiscussionOptions, EmailOptions emailOptions)
        {
            this.ChatAndDiscussionOptions = chatAndDiscussionOptions;
            this.EmailOptions = emailOptions;
        }
    }
}
