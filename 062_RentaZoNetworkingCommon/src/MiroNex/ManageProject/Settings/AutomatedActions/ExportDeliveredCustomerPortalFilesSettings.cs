/*
 * Adds nothing to AutomatedActionSettingsBase, so its serialized form holds just the inherited
 * Scope member.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.AutomatedActions
{
    [DataContract]
    public class ExportDeliveredCustomerPortalFilesSettings : AutomatedActionSettingsBase
    {
        public ExportDeliveredCustomerPortalFilesSettings(AutomatedActionScope scope)
            : base(scope)
        {
        }
    }
}
