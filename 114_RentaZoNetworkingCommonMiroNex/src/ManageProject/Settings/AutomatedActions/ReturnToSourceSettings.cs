/*
 * Automated action settings with no options of its own: it only forwards the scope to
 * AutomatedActionSettingsBase and adds no data members.
 */
using RentaZo.Networking.Common.MiroNex.ManageProject.Settings.AutomatedActions.Enums;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.AutomatedActions
{
    [DataContract]
    public class ReturnToSourceSettings : AutomatedActionSettingsBase
    {
        public ReturnToSourceSettings(AutomatedActionScope scope) : base(scope) { }
    }
}
