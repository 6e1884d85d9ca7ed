/*
 * Carries a project's automated action configuration: actions grouped by the trigger that fires
 * them, and custom code execution settings grouped by their own trigger type. Both dictionaries
 * are stored by reference exactly as passed.
 */
using RentaZo.Networking.Common.MiroNex.ManageProject.Common.Enums;
using RentaZo.Networking.Common.MiroNex.ManageProject.Settings.AutomatedActions.Enums;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.AutomatedActions
{
    [DataContract]
    public class AutomatedActionsClientData
    {
        /// <summary>
        /// Each trigger key maps to a list, so several actions can share one trigger, and the list
        /// keeps its order through serialization.
        /// </summary>
        [DataMember] public Dictionary<AutomatedActionTrigger, List<AutomatedActionInfo>> Actions
        {
            get;
            private set;
        }

        [DataMember] public Dictionary<CustomCodeExecutionTrigger, List<CustomCodeExecutionSettings>> CustomCodeExecutionSettings { get; private set; }

        public AutomatedActionsClientData(Dictionary<AutomatedActionTrigger, List<AutomatedActionInfo>> actions, Dictionary<CustomCodeExecutionTrigger, List<CustomCodeExecutionSettings>> customCodeExecutionSettings)
        {
            Actions = actions;
            CustomCodeExecutionSettings = customCodeExecutionSettings;
        }
    }
}
