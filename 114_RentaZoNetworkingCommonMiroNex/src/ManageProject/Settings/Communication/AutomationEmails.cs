/*
 * Holds one nullable switch for mail about failed automated actions. The constructor replaces the
 * true initializer with its argument, including null.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.Communication
{
    [DataContract]
    public class AutomationEmails
    {
        [DataMember]
        public bool? AutomatedActionFailed { get; set; } = true;

        public AutomationEmails(bool? automatedActionFailed)
        {
            AutomatedActionFailed = automatedActionFailed;
        }
    }
}
