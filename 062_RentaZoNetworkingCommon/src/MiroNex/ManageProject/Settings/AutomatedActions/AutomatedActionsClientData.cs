/*
 * Groups automated actions and custom-code execution settings in two dictionaries, each keyed by a
 * trigger value and mapping to a list.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.AutomatedActions
{
    [DataContract]
    public class AutomatedActionsClientData
    {
        /// <summary>
        /// A key appears at most once per dictionary, so all entries for a trigger share that key's
        /// list; the field is readonly, but the dictionary and its lists can still be changed
        /// through this reference.
        /// </summary>
        [DataMember] public readonly Dictionary<AutomatedActionTrigger, List<AutomatedActionInfo>> Actions;
        [DataMember] public readonly Dictionary<CustomCodeExecutionTrigger, List<CustomCodeExecutionSettings>> CustomCodeExecutionSettings;

        public AutomatedActionsClientData(Dictionary<AutomatedActionTrigger, List<AutomatedActionInfo>> actions, Dictionary<CustomCodeExecutionTrigger, List<CustomCodeExecutionSettings>> customCodeExecutionSettings)
        {
            Actions = actions;
            CustomCodeExecutionSettings = customCodeExecutionSettings;
        }
    }
}
