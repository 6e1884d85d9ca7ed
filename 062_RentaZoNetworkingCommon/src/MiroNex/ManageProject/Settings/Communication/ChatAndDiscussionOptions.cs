/*
 * Wraps a single communication on/off flag that only the constructor sets, serialized as a data
 * contract member of CommunicationSettings.
 */
using System.Runtime.Serialization;
using RentaZo.Networking.Common.MiroNex.ManageProject.Settings.Communication;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.Communication
{
    [DataContract]
    public class ChatAndDiscussionOptions
    {
        [DataMember]
        public readonly bool CommunicationEnabled;
        public ChatAndDiscussionOptions(bool communicationEnabled)
        {
            CommunicationEnabled = communicationEnabled;
        }
    }
}
