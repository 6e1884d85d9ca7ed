/*
 * Carries one nullable switch for emails about failed automated actions, serialized as part of
 * EmailOptions.
 */
using System.Runtime.Serialization;
using RentaZo.Networking.Common.MiroNex.ManageProject.Settings.Communication;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.Communication
{
    [DataContract]
    public class AutomationEmails
    {
        [DataMember]
        public bool? AutomatedActionFailed = true;
        public AutomationEmails(bool? automatedActionFailed)
        {
            AutomatedActionFailed = automatedActionFailed;
        }
    }
}
