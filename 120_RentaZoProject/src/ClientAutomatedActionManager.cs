using System.Xml.Serialization;
using Bridarix.Utils;
using RentaZo.Common.Job;
using RentaZo.CoreStructures;
using RentaZo.ReferenceDocuments.Common;
using RentaZo.TranslationEnvironment.ProjectTemplate;
using RentaZo.TranslationMemory.Common;
using Log = Bridarix.Utils.Log;

namespace RentaZo.Project;

/// <summary>
/// This class manages the client side's automated actions for a project window.
/// It is used for the settings of the actions and for running (using) them.
/// </summary>
public class ClientAutomatedActionManager
{
    /// <summary>
    /// Set only by Initialize; RunActions and save dereference it, so Initialize must run before
    /// either.
    /// </summary>
    private ProjectDocument projectDocument;

    /// <summary>
    /// Starts as an empty store so a missing or unreadable settings file leaves the manager with no
    /// actions rather than a null store.
    /// </summary>
    private AutomatedActionStore actionStore = new AutomatedActionStore();

    public readonly string SettingsFileName = "AutomatedActions.xml";

    /// <summary>
    ///
    /// Initializes the manager
    ///
    /// </summary>
    /// <param name="projectDocument">the project document
    /// </param>
    public void Initialize(ProjectDocument projectDocument)
    {
        this.projectDocument = projectDocument;
        // The settings file lives in the project directory, so each project keeps its own actions
        // and triggers.
        string path = System.IO.Path.Combine(projectDocument.ProjectDirectory, SettingsFileName);
        if (System.IO.File.Exists(path))
        {
            // A corrupt file is logged and ignored; the store keeps its earlier value and the next
            // save overwrites the file.
            try
            {
                actionStore = SerializationHelper.DeserializeXML<AutomatedActionStore>(path);
            }
            catch (Exception exception)
            {
                Log.WriteError("There was an error during deserializing the project automated actions.", exception);
            }
        }
    }

    /// <summary>
    /// Is there any automated action which should be run?
    /// </summary>
    /// <returns>True, if there is at least 1 action which should be run. False, otherwise.</returns>
    public bool IsAnyAction()
    {
        if (actionStore == null)
        {
            return false;
        }
        if (actionStore.Actions.Count > 0)
        {
            // A trigger key may remain with an empty list, so a non-empty dictionary alone does
            // not mean there is an action.
            return actionStore.Actions.Any((KeyValuePair<int, List<AutomatedActionInfo>> a) => a.Value.Count > 0);
        }
        return false;
    }

    /// <summary>
    /// Is there any custom code to run?
    /// </summary>
    /// <returns>True, if there is at least one custom code to run. False, otherwise.</returns>
    public bool IsAnyCustomCodeToRun()
    {
        if (actionStore == null)
        {
            return false;
        }
        if (actionStore.CustomCodeExecutionSettings.Count > 0)
        {
            return actionStore.CustomCodeExecutionSettings.Any((KeyValuePair<int, List<CustomCodeExecutionSettings>> s) => s.Value.Count > 0);
        }
        return false;
    }

    /// <summary>
    /// True only if the trigger is enabled and at least one of its actions can be built by the
    /// factory; stored actions the factory rejects do not count.
    /// </summary>
    public bool IsAnyActionToRunOfTrigger(AutomatedActionTriggers trigger)
    {
        if (actionStore == null || !actionStore.HasActionsForTrigger(trigger) || actionStore.TriggerIsDiabled(trigger))
        {
            return false;
        }
        foreach (AutomatedActionInfo item in actionStore.GetActionsOfTrigger(trigger))
        {
            if (ClientAutomatedActionFactory.TryCreateAction(item, out var _))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Set the action trigger's enabled state for this project.
    /// </summary>
    /// <param name="trigger">the trigger</param>
    /// <param name="enabled">its new status</param>
    public void SetActionTriggerEnabledState(AutomatedActionTriggers trigger, bool enabled)
    {
        actionStore.SetTriggersEnabledState(trigger, enabled);
        // Every change is written to disk at once; a failed write is only logged, so the in-memory
        // state can differ from the file.
        save();
    }

    /// <summary>
    /// Set whether code should be executed for this project with the given trigger.
    /// </summary>
    /// <param name="trigger">the trigger</param>
    /// <param name="enabled">true if it is allowed to run</param>
    public void SetCustomCodeExecutionTriggerEnabledState(CustomCodeExecutionTriggers trigger, bool enabled)
    {
        actionStore.SetCustomCodeExecutionTriggersEnabledState(trigger, enabled);
        save();
    }

    /// <summary>
    /// Gets whether an action should be performed for this project with the given trigger.
    /// </summary>
    /// <param name="trigger">the trigger</param>
    /// <returns>whether to run or not</returns>
    public bool IsActionTriggerEnabled(AutomatedActionTriggers trigger)
    {
        return !actionStore.TriggerIsDiabled(trigger);
    }

    /// <summary>
    /// Gets whether code execution should be performed for this project with the given trigger.
    /// </summary>
    /// <param name="trigger">the trigger</param>
    /// <returns>whether to run or not</returns>
    public bool IsCustomCodeExecutionTriggerEnabled(CustomCodeExecutionTriggers trigger)
    {
        return !actionStore.CustomCodeExecutionTriggerIsDisabled(trigger);
    }

    /// <summary>
    /// Returns all triggers which have actions defined
    /// </summary>
    /// <returns>all triggers</returns>
    public List<AutomatedActionTriggers> GetTriggers()
    {
        // Skips triggers whose action list is empty and returns them in ascending numeric order.
        return (from t in actionStore.Actions.Keys
            where actionStore.Actions[t].Count > 0
            orderby t
            select (AutomatedActionTriggers)t).ToList();
    }

    /// <summary>
    /// Returns all triggers which have custom code execution settings stored
    /// </summary>
    /// <returns>all triggers</returns>
    public List<CustomCodeExecutionTriggers> GetCustomCodeExecutionTriggers()
    {
        // Unlike GetTriggers, this includes keys with empty lists and keeps dictionary order.
        return actionStore.CustomCodeExecutionSettings.Keys.Select((int t) => (CustomCodeExecutionTriggers)t).ToList();
    }

    /// <summary>
    /// Get all actions for a certain trigger.
    /// </summary>
    /// <param name="trigger">the trigger</param>
    /// <returns>actions</returns>
    public List<AutomatedActionInfo> GetActions(AutomatedActionTriggers trigger)
    {
        if (!actionStore.HasActionsForTrigger(trigger))
        {
            return new List<AutomatedActionInfo>();
        }
        // Returns clones so callers can edit the actions without changing the stored settings
        // until they are saved.
        return actionStore.GetActionsOfTrigger(trigger).Select((AutomatedActionInfo a) => a.Clone()).ToList();
    }

    /// <summary>
    /// Gets custom code execution settings by a certain trigger
    /// </summary>
    public List<CustomCodeExecutionSettings> GetCustomCodeExecutionSettings(CustomCodeExecutionTriggers trigger)
    {
        return actionStore.GetCustomCodeExecutionSettings(trigger);
    }

    /// <summary>
    /// Returns the custom code execution settings by a certain trigger only if the trigger is enabled.
    /// </summary>
    public List<CustomCodeExecutionSettings> GetCustomCodeExecutionSettingsIfEnabled(CustomCodeExecutionTriggers trigger)
    {
        if (IsCustomCodeExecutionTriggerEnabled(trigger))
        {
            return actionStore.GetCustomCodeExecutionSettings(trigger);
        }
        // Null, not an empty list, marks a disabled trigger, so callers must check for null.
        return null;
    }

    /// <summary>
    /// Runs all actions of a certain trigger
    /// </summary>
    /// <param name="trigger">the trigger</param>
    /// <param name="documentGuids">the guids of the documents to work on; this could be empty, in which case all documents are considered</param>
    /// <param name="embeddingJob">the job that will be used for progressing</param>
    /// <returns>if at least one run failed, returns false; otherwise returns true</returns>
    public bool RunActions(AutomatedActionTriggers trigger, List<Guid> documentGuids, IJob embeddingJob)
    {
        if (!actionStore.HasActionsForTrigger(trigger) || actionStore.TriggerIsDiabled(trigger))
        {
            return true;
        }
        // Progress advances by one per stored action, including actions the factory cannot build,
        // so it always reaches the maximum.
        embeddingJob.JobInfo.MaxProgress = actionStore.GetActionsOfTrigger(trigger).Count;
        embeddingJob.JobInfo.CurrentProgress = 0;
        bool result = true;
        PlaceholderResolver placeholderResolver = PlaceholderResolverFactory.Create(projectDocument.ProjectInfo.CoreInfo);
        foreach (AutomatedActionInfo item in actionStore.GetActionsOfTrigger(trigger))
        {
            // AllDocuments scope replaces the given guid list with every document in the project;
            // other scopes use documentGuids as passed.
            ClientAutomatedActionContext context = new ClientAutomatedActionContext(projectDocument, (item.Settings.Scope == AutomatedActionScopes.Project) 
                ? projectDocument.TranslationInfos.Select((ProjectTranslationDocumentInfo d) => d.DocumentGuid).ToList() 
                : documentGuids, placeholderResolver, embeddingJob);

            // Uses &= rather than stopping early, so every action runs even after a failure and
            // the overall result is false if any failed.
            result &= runAction(item, context);
            embeddingJob.JobInfo.CurrentProgress++;
        }
        return result;
    }

    private bool runAction(AutomatedActionInfo actionInfo, ClientAutomatedActionContext context)
    {
        // An action the factory cannot build is skipped and counted as a success.
        if (!ClientAutomatedActionFactory.TryCreateAction(actionInfo, out var action))
        {
            return true;
        }
        return action.Run(context);
    }

    private void save()
    {
        try
        {
            SerializationHelper.SerializeXML(actionStore, System.IO.Path.Combine(projectDocument.ProjectDirectory, SettingsFileName));
        }
        catch (Exception exception)
        {
            Log.WriteError("There was an error during serializing the project automated actions.", exception);
        }
    }
}
