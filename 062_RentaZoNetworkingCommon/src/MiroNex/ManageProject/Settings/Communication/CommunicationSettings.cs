/*
 * Roots the communication settings by pairing the chat options with the email options, storing
 * both references as passed into readonly fields that only the constructor assigns.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.Communication
{
    [DataContract]
    public class CommunicationSettings
    {
        [DataMember]
        public readonly ChatAndDiscussionOptions ChatAndDiscussionOptions;
        [DataMember]
        public readonly EmailOptions EmailOptions;
        public CommunicationSettings(ChatAndDiscussionOptions chatAndDiscussionOptions, EmailOptions emailOptions)
        {
            this.ChatAndDiscussionOptions = chatAndDiscussionOptions;
            this.EmailOptions = emailOptions;
        }
    }
}
