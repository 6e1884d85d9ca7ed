using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.TranslationEnvironment.ProjectTemplate;
using RentaZo.TranslationEnvironment;
using System.Diagnostics;
using System.Collections.ObjectModel;
using Bridarix.Utils;

namespace RentaZo.Project.TranslationDocImportExport
{
    /// <summary>
    /// This class runs the custom code execution before running the TDImporter and after running
    /// the TDExporter.
    /// Class is responsible for provisioning the running of post-import, pre-export
    /// and post-export Custom Application Integrations.
    /// </summary>
    internal class ImportExportCustomActionExecuter : IImportExportCustomActionExecService, IDisposable
    {
        private readonly ProjectDocument projectDocument;
        private readonly ReadOnlyCollection<CustomCodeExecutionSettings> customCodeExecutionSettings;
        private readonly string customCodeDataPath;

        /// <summary>
        /// Initializes a new instance of the <see cref="ImportExportCustomActionExecuter"/> class.
        /// </summary>
        /// <param name="projectDocument">The project document.</param>
        /// <param name="trigger">The execution trigger.</param>
        public ImportExportCustomActionExecuter(ProjectDocument projectDocument, CustomCodeExecutionTriggers trigger)
        {
            this.projectDocument = projectDocument;
            this.customCodeExecutionSettings = projectDocument.AutomatedActionManager.GetCustomCodeExecutionSettings(trigger).AsReadOnly();
            this.customCodeDataPath = projectDocument.CustomCodeExecutionManager.GetDataPath();
        }

        /// <summary>
        /// Gets a value indicating whether this <see cref="ImportExportCustomActionExecuter"/> custom code execution is allowed.
        /// This implementation always returns true.
        /// </summary>
        /// <param name="actionId">The action id.</param>
        /// <returns></returns>
        public bool CustomCodeExecutionIsAllowed(Guid actionId)
        {
            // Every action id is accepted, including ones with no matching settings; Execute
            // rejects those later.
            return true;
        }

        /// <summary>
        /// Executes the into process.
        /// </summary>
        /// <param name="actionId">The action id.</param>
        /// <param name="inputFile">The custom code input file.</param>
        /// <param name="languageCodes">Source and Target language codes.</param>
        /// <returns>
        /// The custom code execution result.
        /// </returns>
        /// <exception cref="ApplicationException">Invalid actionId.</exception>
        public ImportExportCustomCodeExecutionResult Execute(Guid actionId, string inputFile, IEnumerable<string> languageCodes)
        {
            var guid = Guid.NewGuid();
            // A fresh GUID name keeps several documents with the same file name from colliding in
            // the shared work folder; only the extension is kept, so a script can still tell the
            // file type.
            var copiedInputFile = Path.Combine(customCodeDataPath, string.Format("{0}{1}", guid, Path.GetExtension(inputFile)));
            var customCodeOutputPath = CustomCodeExecutionFilePathHelper.GetOutputFilePath(copiedInputFile);

            // The custom code can have complicated data source, so we copy/move the input
            // file to the data/custom-code execution folder, according to documentation the files
            // will be removed after the execution.
            if (!Directory.Exists(customCodeDataPath))
            {
                Directory.CreateDirectory(customCodeDataPath);
            }

            // File.Copy without overwrite throws if the target exists, which the new GUID name
            // avoids.
            File.Copy(inputFile, copiedInputFile);

            // SingleOrDefault throws if two settings share the same action id, and yields null if
            // none match.
            var customCodeExecutionSettings = this.customCodeExecutionSettings.
                SingleOrDefault(s => s.Guid.Equals(actionId));

            // The input copy has already been made at this point; it stays in the work folder
            // until Dispose removes it.
            if (customCodeExecutionSettings == null)
            {
                throw new ApplicationException("Invalid actionId.");
            }

            PlaceholderResolver placeholderResolver = new PlaceholderResolver(this.projectDocument.ProjectInfo.CoreInfo.SourceLangCode, languageCodes, true);
            placeholderResolver[ProjectTemplatePlaceholderType.ProjectGuid] = this.projectDocument.ProjectGuid.ToString();
            // Paths are quoted so that paths containing spaces reach the script as single
            // arguments.
            placeholderResolver[ProjectTemplatePlaceholderType.DataInput] = string.Format("\"{0}\"", copiedInputFile);
            placeholderResolver[ProjectTemplatePlaceholderType.DataOutput] = string.Format("\"{0}\"", customCodeOutputPath);

            var command = Path.Combine(this.projectDocument.CustomCodeExecutionManager.GetCodePath(customCodeExecutionSettings.Guid), customCodeExecutionSettings.CommandOrToolId);
            var arguments = placeholderResolver.GetReplacedString(customCodeExecutionSettings.CommandLineArguments);

            var result = this.runCustomCode(command, arguments, customCodeExecutionSettings.Timeout, customCodeOutputPath);

            if (result.Success)
            {
                // We copy back the updated input file, if something went wrong
                // the custom code execution is failed, and the file remains unchanged.                  
                File.Copy(customCodeOutputPath, inputFile, true);
            }

            return result;
        }

        /// <summary>
        /// The timeout is in seconds. The result is based on the exit code and on whether the
        /// output file exists.
        /// </summary>
        public ImportExportCustomCodeExecutionResult runCustomCode(string command, string arguments, int timeout, string outputFilePath)
        {
            int exitCode = 0;

            try
            {
                var processStartInfo = new ProcessStartInfo(command, arguments) { CreateNoWindow = false, WindowStyle = ProcessWindowStyle.Hidden };
                using (var process = Process.Start(processStartInfo))
                {
                    // WaitForExit takes milliseconds while the configured timeout is in seconds, so 30
                    // becomes 30000. A timeout of zero returns at once unless the process has already
                    // exited.
                    if (!process.WaitForExit(timeout * 1000))
                    {
                        // Killing the process leaves whatever it wrote in the work folder; the input
                        // file is not copied back because a timed-out result is returned.
                        process.Kill();
                        return ImportExportCustomCodeExecutionResult.TimedOutResult();
                    }
                    else
                    {
                        exitCode = process.ExitCode;
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures to start the process, such as a missing command, are logged and
                // reported as a failed result instead of being thrown.
                Log.WriteError("Custom code execution failed. " + ex.Message);
                return ImportExportCustomCodeExecutionResult.FailedResult();
            }

            if (exitCode == 0)
            {
                if (File.Exists(outputFilePath))
                {
                    // An exit code of zero is not enough on its own: the script must also have
                    // produced the output file, or the result reports missing output.
                    return ImportExportCustomCodeExecutionResult.SuccessResult(exitCode);
                }
                else
                {
                    return ImportExportCustomCodeExecutionResult.MissingOutputResult(exitCode);
                }
            }


            // Any non-zero exit code is a failure, whether or not an output file exists.
            return ImportExportCustomCodeExecutionResult.FailedResult(exitCode);
        }

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources.
        /// </summary>
        public void Dispose()
        {
            try
            {
                // The whole work folder is deleted recursively, including every copied input and
                // output file from this executer's runs.
                if (Directory.Exists(this.customCodeDataPath))
                {
                    IOHelper.DeleteDirectoryRetry(this.customCodeDataPath, true);
                }
            }
            catch {}
        }         
    }
}
