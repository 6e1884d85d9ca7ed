/*
 * Wraps a single communication switch; its public setter lets the value change after construction.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.Communication
{
    [DataContract]
    public class ChatAndDiscussionOptions
    {
        [DataMember]
        public bool CommunicationEnabled { get; set; }

        public ChatAndDiscussionOptions(bool communicationEnabled)
        {
            CommunicationEnabled = communicationEnabled;
        }
    }
}
