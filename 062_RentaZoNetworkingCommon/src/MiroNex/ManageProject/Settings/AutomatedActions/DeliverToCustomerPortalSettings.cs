/*
 * Has no settings of its own; the constructor only passes scope to AutomatedActionSettingsBase.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.AutomatedActions
{
    [DataContract]
    public class DeliverToCustomerPortalSettings : AutomatedActionSettingsBase
    {
        public DeliverToCustomerPortalSettings(AutomatedActionScope scope)
            : base(scope)
        {
        }
    }
}
