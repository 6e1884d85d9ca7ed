/*
 * Wraps a custom code execution settings object for display in the resource editor. The name and
 * filter properties read straight through to that object. Update changes the wrapped object in
 * place, so every holder of ExecutionSettings sees the new values.
 */
using System.Linq;
using RentaZo.TranslationEnvironment.ProjectTemplate;

namespace RentaZo.Project.ProjectTemplate.ResourceEditor.Models
{
    internal class CustomScriptInfoGui
    {
        public string ScriptName => ExecutionSettings.ScriptName;

        public string FileNameFilter => ExecutionSettings.FileNameFilter;

        public CustomCodeExecutionSettings ExecutionSettings { get; private set; }

        public CustomScriptInfoGui(CustomCodeExecutionSettings executionSettings)
        {
            ExecutionSettings = executionSettings;
        }

        /// <summary>
        /// Copies the property values of the given settings.
        /// </summary>
        public void Update(CustomCodeExecutionSettings executionSettings)
        {
            // Copies field by field into the existing instance instead of replacing the reference.
            ExecutionSettings.FileNameFilter = executionSettings.FileNameFilter;
            ExecutionSettings.ScriptName = executionSettings.ScriptName;

            // Builds a new list so that later changes to the source list don't reach the wrapped
            // settings.
            ExecutionSettings.FileNames = executionSettings.FileNames.Select(f => f).ToList();
            ExecutionSettings.Base64EncodedFileContent = executionSettings.Base64EncodedFileContent;
            ExecutionSettings.FileContentSHA1 = executionSettings.FileContentSHA1;

            ExecutionSettings.CommandOrToolId = executionSettings.CommandOrToolId;
            ExecutionSettings.CommandLineArguments = executionSettings.CommandLineArguments;
            ExecutionSettings.Timeout = executionSettings.Timeout;
        }
    }
}
