/*
 * Settings for an action that needs no options beyond the scope inherited from
 * AutomatedActionSettingsBase.
 */
using RentaZo.Networking.Common.MiroNex.ManageProject.Settings.AutomatedActions.Enums;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.AutomatedActions
{
    /// <summary>
    /// Settings for the CopySourceToTarget action
    /// </summary>
    [DataContract]
    public class CopySourceToTargetWhereEmptySettings : AutomatedActionSettingsBase
    {
        /// <summary>
        /// Only forwards scope; the class adds no data members.
        /// </summary>
        public CopySourceToTargetWhereEmptySettings(AutomatedActionScope scope) : base(scope)
        {

        }
    }
}
