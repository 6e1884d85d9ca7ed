/*
 * Adds no members of its own, so an instance carries only the Scope passed to the base
 * constructor.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.AutomatedActions
{
    [DataContract]
    public class CopySourceToTargetWhereEmptySettings : AutomatedActionSettingsBase
    {
        public CopySourceToTargetWhereEmptySettings(AutomatedActionScope scope)
            : base(scope)
        {
        }
    }
}
