/*
 * Adds no members, so an instance carries only the Scope handed to the base constructor.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.AutomatedActions
{
    [DataContract]
    public class DeleteWorkingTmsSettings : AutomatedActionSettingsBase
    {
        public DeleteWorkingTmsSettings(AutomatedActionScope scope)
            : base(scope)
        {
        }
    }
}
