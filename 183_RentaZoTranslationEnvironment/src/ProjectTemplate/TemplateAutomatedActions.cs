using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Bridarix.Utils;
using RentaZo.Common.ResFx;

namespace RentaZo.TranslationEnvironment.ProjectTemplate
{
    /// <summary>
    /// SDK definition of the setting items in the Project Templates (.mqres files). This must be kept in sync with the manually written code of the RentaZo Core project.
    /// Must be serializable.
    /// </summary>
    /// <seealso cref="RentaZo.DesktopAPI.AutomatedActionInfo"/>
    [Serializable]
    public class TemplateAutomatedActions
    {
        /// <summary>
        /// These element arrays keep XML elements this version does not know, so they can survive a
        /// read and a later write.
        /// </summary>
        public System.Xml.XmlElement[] __forwardCompatibleElements;
        [NonSerialized]
        [System.Xml.Serialization.XmlAnyElement()]
        public System.Xml.XmlElement[] forwardCompatibleElements;

        // the dictionary is used here so as to make sure that you can explicitly know that there are no actions for a trigger unknown to this SDK version.
        private SerializableDictionary<int, List<AutomatedActionInfo>> actions;

        /// <summary>
        /// Marked optional so binary data written before this field existed can still be
        /// deserialized; the field is then filled with the default empty lists.
        /// </summary>
        [OptionalField]
        private SerializableDictionary<int, List<CustomCodeExecutionSettings>> customCodeExecutionSettings;

        [OnDeserialized]
        private void OnDeserialized(StreamingContext context)
        {
            if (this.customCodeExecutionSettings == null)
            {
                this.customCodeExecutionSettings = EmptyCustomCodeExecutionSettings();
            }
        }

        /// <summary>
        /// Empty custom code lists for the before- and after-translation triggers.
        /// </summary>
        internal static SerializableDictionary<int, List<CustomCodeExecutionSettings>> EmptyCustomCodeExecutionSettings()
        {
            return new SerializableDictionary<int, List<CustomCodeExecutionSettings>>
            {
                { (int)CustomCodeExecutionTriggers.BeforeImport, new List<CustomCodeExecutionSettings>() },
                { (int)CustomCodeExecutionTriggers.AfterExport, new List<CustomCodeExecutionSettings>() },
            };
        }

        /// <summary>
        /// Actions to perform, for all triggers that are supported by the addin.
        /// </summary>
        public SerializableDictionary<int, List<AutomatedActionInfo>> Actions
        {
            get { return this.actions; }
            set { this.actions = value; }
        }

        /// <summary>
        /// Custom code settings are stored in a list of actions, just like in case of Actions.
        /// </summary>
        public SerializableDictionary<int, List<CustomCodeExecutionSettings>> CustomCodeExecutionSettings
        {
            get { return this.customCodeExecutionSettings; }
            set { this.customCodeExecutionSettings = value; }
        }

        /// <summary>
        /// Tells whether at least one action is assigned for this trigger.
        /// </summary>
        /// <param name="trigger">The trigger.</param>
        /// <returns>True if there is at least one action assigned to this trigger.</returns>
        public bool HasActionsForTrigger(AutomatedActionTriggers trigger)
        {
            // The key is checked first so an unregistered trigger returns false instead of
            // throwing.
            return this.actions.ContainsKey((int)trigger) && this.actions[(int)trigger].Count > 0;
        }

        /// <summary>
        /// Gets the actions assigned to the specified trigger.
        /// </summary>
        /// <param name="trigger">The trigger.</param>
        /// <seealso cref="SetActionsOfTrigger"/>
        public List<AutomatedActionInfo> GetActionsOfTrigger(AutomatedActionTriggers trigger)
        {
            // Throws KeyNotFoundException when no list was ever set for the trigger; call
            // HasActionsForTrigger first.
            return this.actions[(int)trigger];
        }

        /// <summary>
        /// Sets the actions of the specified trigger. Assumes that no actions were previously 
        /// registered for this trigger.
        /// </summary>
        /// <param name="trigger">The trigger.</param>
        /// <param name="actionInfos">The new automated action infos of the specified trigger.</param>
        public void SetActionsOfTrigger(AutomatedActionTriggers trigger, List<AutomatedActionInfo> actionInfos)
        {
            // The indexer adds the key or overwrites an existing list; the list is stored by
            // reference.
            this.actions[(int)trigger] = actionInfos;
        }

        /// <summary>
        /// Deep copies this object.
        /// </summary>
        /// <returns>Deep copy of this automated actions object.</returns>
        public TemplateAutomatedActions Clone()
        {
            var clone = new TemplateAutomatedActions();

            clone.actions = new SerializableDictionary<int, List<AutomatedActionInfo>>();
            foreach (var item in this.actions)
            {
                // Each action is cloned, so the copy shares no action objects with this one.
                clone.actions.Add(item.Key, item.Value.Select(a => a.Clone()).ToList());
            }

            clone.customCodeExecutionSettings = new SerializableDictionary<int, List<CustomCodeExecutionSettings>>();
            // Throws if customCodeExecutionSettings is null.
            foreach (var item in this.customCodeExecutionSettings)
            {
                clone.customCodeExecutionSettings.Add(item.Key, item.Value.Select(a => a.Clone()).ToList());
            }

            return clone;
        }

        /// <summary>
        /// Tells whether this object has changes compared to another object.
        /// </summary>
        /// <param name="originalData">The other object to compare this object to.</param>
        /// <returns>True if this object has changes compared to another object.</returns>
        public bool HasChanges(TemplateAutomatedActions originalData)
        {
            // We assume that the number of available triggers is equal in the
            // original object and this object (since they are instances of the
            // same class we update, we don't need to check this).
            if (this.actions.Count != originalData.actions.Count
                || this.actions.Keys.Any(k => !originalData.actions.ContainsKey(k))
                || this.customCodeExecutionSettings.Count != originalData.customCodeExecutionSettings.Count
                || this.customCodeExecutionSettings.Keys.Any(k => !originalData.customCodeExecutionSettings.ContainsKey(k)))
            {
                // Any difference in the trigger keys counts as a change before the lists are
                // compared.
                return true;
            }

            foreach (var item in this.actions)
            {
                // Lists are compared by position, so the same actions in a different order count
                // as a change.
                if (item.Value.Count != originalData.actions[item.Key].Count
                    || item.Value.Any(a => !originalData.actions[item.Key][item.Value.IndexOf(a)].IsTheSame(a)))
                {
                    return true;
                }
            }

            foreach (var item in this.customCodeExecutionSettings)
            {
                if (item.Value.Count != originalData.customCodeExecutionSettings[item.Key].Count
                    || item.Value.Any(a => originalData.customCodeExecutionSettings[item.Key][item.Value.IndexOf(a)].HasChanges(a)))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Discards the actual encoded (possibly large) file content of the custom code
        /// execution settings to save memory when the resource is not about to be saved.
        /// The contents can be reloaded later.
        /// </summary>
        public void ClearBase64EncodedContent()
        {
            // Custom code can be stored in two places, inside actions and in the settings
            // dictionary, so both must be cleared.
            foreach (var actions in this.actions)
            {
                // Only ExecuteCustomCode actions are expected to carry
                // MidProjectExecuteCustomCodeSettings; other settings types would make the cast
                // return null.
                foreach (var action in actions.Value.Where(a => a.Type == AutomatedActionTypes.ExecuteCustomCode))
                {
                    (action.Settings as MidProjectExecuteCustomCodeSettings).CustomCodeExecutionSettings.ClearBase64EncodedContent();
                }
            }

            foreach (var item in this.customCodeExecutionSettings)
            {
                foreach (var setting in item.Value)
                {
                    setting.ClearBase64EncodedContent();
                }
            }
        }

        /// <summary>
        /// In case of custom code based automated actions, tells whether their content has been loaded or not.
        /// </summary>
        public bool Base64EncodedContentIsLoaded()
        {
            foreach (var actions in this.actions)
            {
                foreach (var action in actions.Value.Where(a => a.Type == AutomatedActionTypes.ExecuteCustomCode))
                {
                    // A single custom-code item with empty content is enough to report the whole
                    // object as not loaded.
                    if (string.IsNullOrEmpty((action.Settings as MidProjectExecuteCustomCodeSettings).CustomCodeExecutionSettings.Base64EncodedFileContent))
                    {
                        return false;
                    }
                }
            }

            foreach (var item in this.customCodeExecutionSettings)
            {
                foreach (var setting in item.Value)
                {
                    if (string.IsNullOrEmpty(setting.Base64EncodedFileContent))
                    {
                        return false;
                    }
                }
            }
            
            // With no custom-code items at all, the content counts as loaded.
            return true;
        }

        /// <summary>
        /// Constructs a TemplateAutomatedActions object with empty action lists. 
        /// </summary>
        public TemplateAutomatedActions()
        {
            // Actions start with no triggers, so GetActionsOfTrigger throws until
            // SetActionsOfTrigger adds one.
            this.actions = new SerializableDictionary<int, List<AutomatedActionInfo>>();
            // Custom code settings always start with empty lists for the before- and
            // after-translation triggers.
            this.customCodeExecutionSettings = EmptyCustomCodeExecutionSettings();
        }
    }
}
