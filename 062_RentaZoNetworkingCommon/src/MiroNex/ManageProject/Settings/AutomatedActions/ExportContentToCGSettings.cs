/*
 * Declares no members; the only data it carries is the Scope passed through to the base class.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.AutomatedActions
{
    [DataContract]
    public class ExportContentToCGSettings : AutomatedActionSettingsBase
    {
        public ExportContentToCGSettings(AutomatedActionScope scope)
            : base(scope)
        {
        }
    }
}
