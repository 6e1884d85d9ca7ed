/*
 * Pairs an action's Guid identifier with its settings object and its AutomatedActionType, all set
 * once through the constructor.
 */
using System;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.AutomatedActions
{
    /// <summary>
    /// Contains information about an Automated Action.
    /// </summary>
    [DataContract]
    public class AutomatedActionInfo
    {
        [DataMember] public readonly Guid ActionId;
        /// <summary>
        /// Declared as the abstract base type, so the runtime settings object must be one of the
        /// KnownType classes listed on AutomatedActionSettingsBase for DataContractSerializer to
        /// write or read it; the constructor does not check that it matches actionType.
        /// </summary>
        [DataMember] public readonly AutomatedActionSettingsBase Settings;
        [DataMember] public readonly AutomatedActionType ActionType;

        public AutomatedActionInfo(Guid actionId, AutomatedActionSettingsBase settings, AutomatedActionType actionType)
        {
            ActionId = actionId;
            Settings = settings;
            ActionType = actionType;
        }
    }
}
