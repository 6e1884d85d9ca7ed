/*
 * Wraps automation settings objects so they can be shown and edited in the GUI.
 * AutomatedActionScopeGui gives a scope value a localized display string and equality based on the
 * scope value. AutomatedActionInfoGui exposes an action's localized type name and reads and writes
 * the action's scope through that wrapper. CustomScriptInfoGui exposes the script name and file
 * filter of the settings object it holds, and copies another settings object's fields into it.
 */
using System;

using System.Linq;

using System.Data;
using System.Windows.Forms;
using System.Windows.Forms.Integration;

using RentaZo.Controls;
using RentaZo.Common;
using RentaZo.CoreStructures;
using RentaZo.Security;
using RentaZo.CommonControls;
using RentaZo.Utils.Gui;

using RentaZo.TranslationEnvironment.ProjectTemplate;

namespace RentaZo.Project
{
    class AutomatedActionScopeGui
    {
        public AutomatedActionScopes Scope { get; private set;}

        public AutomatedActionScopeGui(AutomatedActionScopes scope)
        {
            this.Scope = scope;
        }

        /// <summary>
        /// WinForms list controls use ToString for an item's display text, so this wrapper appears
        /// under the scope's localized name.
        /// </summary>
        public override string ToString()
        {
            return this.Scope.LocalizedName();
        }

        /// <summary>
        /// Only Scope is compared, so two separately created wrappers for the same scope are equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            AutomatedActionScopeGui castedObj = obj as AutomatedActionScopeGui;
            if (castedObj == null)
                return false;
            return castedObj.Scope == this.Scope;
        }

        /// <summary>
        /// The hash comes from the same Scope value that Equals compares, so equal wrappers hash
        /// alike.
        /// </summary>
        public override int GetHashCode()
        {
            return this.Scope.GetHashCode();
        }
    }

    class AutomatedActionInfoGui
    {
        public AutomatedActionInfo ActionInfo { get; private set; }
        public string ActionName { get { return ActionInfo.Type.LocalizedName(); } }
        public AutomatedActionScopeGui Scope
        {
            // Each read builds a new wrapper, so reference comparison would never match an earlier
            // read; the Equals override is what lets these values compare as equal.
            get { return new AutomatedActionScopeGui(ActionInfo.Settings.Scope); }
            // Writes straight through to the underlying settings; a null value throws
            // NullReferenceException.
            set { ActionInfo.Settings.Scope = value.Scope; }
        }

        public AutomatedActionInfoGui(AutomatedActionInfo actionInfo)
        {
            ActionInfo = actionInfo;
        }
    }

    /// <summary>
    /// GUI counterpart of the object holding settings for an automated action based on a custom script.
    /// </summary>
    class CustomScriptInfoGui
    {
        public string ScriptName { get { return ExecutionSettings.ScriptName; } }
        public string FileNameFilter { get { return ExecutionSettings.FileNameFilter; } }
        public CustomCodeExecutionSettings ExecutionSettings { get; private set; }

        public CustomScriptInfoGui(CustomCodeExecutionSettings executionSettings)
        {
            ExecutionSettings = executionSettings;
        }
        /// <summary>
        /// Copies field by field into the existing settings object rather than replacing it, so
        /// code already holding ExecutionSettings sees the new values.
        /// </summary>
        public void Update(CustomCodeExecutionSettings executionSettings)
        {
            ExecutionSettings.FileNameFilter = executionSettings.FileNameFilter;
            ExecutionSettings.ScriptName = executionSettings.ScriptName;
            // Select plus ToList builds a new list, so later changes to the source list do not
            // reach this one; a null FileNames throws ArgumentNullException.
            ExecutionSettings.FileNames = executionSettings.FileNames.Select((f) => f).ToList();
            ExecutionSettings.Base64EncodedFileContent = executionSettings.Base64EncodedFileContent;
            ExecutionSettings.FileContentSHA1 = executionSettings.FileContentSHA1;
            ExecutionSettings.CommandOrToolId = executionSettings.CommandOrToolId;
            ExecutionSettings.CommandLineArguments = executionSettings.CommandLineArguments;
            ExecutionSettings.Timeout = executionSettings.Timeout;
        }
    }
}
