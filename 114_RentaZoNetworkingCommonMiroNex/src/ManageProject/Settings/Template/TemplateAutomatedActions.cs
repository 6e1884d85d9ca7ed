/*
 * Maps triggers to lists of work for a template. One dictionary keyed by AutomatedActionTrigger
 * holds lists of AutomatedActionInfo. A second dictionary keyed by CustomCodeExecutionTrigger
 * holds lists of custom code execution settings.
 */
using RentaZo.Networking.Common.MiroNex.ManageProject.Settings.AutomatedActions;
using RentaZo.Networking.Common.MiroNex.ManageProject.Settings.AutomatedActions.Enums;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.Template
{
  [DataContract]
  public class TemplateAutomatedActions
  {
    /// <summary>
    /// Both dictionaries are kept by reference. A trigger with no entry is simply absent, and the
    /// Dictionary indexer throws KeyNotFoundException for it, so lookups by trigger need
    /// TryGetValue or ContainsKey.
    /// </summary>
    public TemplateAutomatedActions(Dictionary<AutomatedActionTrigger, List<AutomatedActionInfo>> actions, Dictionary<CustomCodeExecutionTrigger, List<CustomCodeExecutionSettings>> customCodeExecutionSettings)
    {
      Actions = actions;
      CustomCodeExecutionSettings = customCodeExecutionSettings;
    }

    /// <summary>
    /// List of actions which will be executed when the given trigger happened.
    /// </summary>
    [DataMember]
    public Dictionary<AutomatedActionTrigger, List<AutomatedActionInfo>> Actions { get; private set; }

    [DataMember]
    public Dictionary<CustomCodeExecutionTrigger, List<CustomCodeExecutionSettings>> CustomCodeExecutionSettings { get; private set; }
  }
}
