/*
 * Runs a configured external command for the selected translation documents and can import its
 * output back into the project. When export is enabled, documents are first exported as MQXLIFF
 * into the custom-code data folder. The command then runs once for each successful export with
 * placeholder-expanded arguments, and the output files that exist are collected and imported into
 * documents that are not in a view. Problems per document become failed items rather than
 * exceptions, and the data folder is deleted in a finally block however the run ends. Argument
 * expansion shares one cached placeholder resolver across calls.
 */
using RentaZo.Common;
using RentaZo.Controls.Job;
using RentaZo.CoreStructures.Versioning;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.Project.LogicAndData;
using RentaZo.Project.TranslationDocImportExport;
using RentaZo.TranslationEnvironment;
using RentaZo.TranslationEnvironment.ProjectTemplate;
using Bridarix.Utils;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace RentaZo.Project
{
    internal class ClientMidProjectExecuteCustomCodeAction : ClientAutomatedActionBase
    {
        /// <summary>
        /// Created on the first argument expansion with project-level values and kept for the life
        /// of this instance; each later call only overwrites the per-document entries.
        /// </summary>
        PlaceholderResolver placeholderResolver;

        public ClientMidProjectExecuteCustomCodeAction(MidProjectExecuteCustomCodeSettings settings)
            : base(settings) { }

        public override string Title
        {
            get { return RentaZoResourceManager.Instance.GetString("MidProjectExecuteCustomCodeAction.ProgressTitle"); }
        }

        internal override ClientAutomatedActionResult RunActionCore(ClientAutomatedActionContext context)
        {
            MidProjectExecuteCustomCodeSettings settings = Settings as MidProjectExecuteCustomCodeSettings;

            // Select translatable documents from all the target documents first
            List<ProjectTranslationDocumentInfo> documents = context
                .ProjectDocument
                .TranslationInfos
                .Where(d => context.DocumentGuids.Contains(d.DocumentGuid))
                .ToList();

            // The same folder receives the exports and is deleted at the end together with
            // everything in it.
            string exportTempPath = context.ProjectDocument.CustomCodeExecutionManager.GetDataPath();

            // Collects every per-document problem; the final result is successful only if this
            // list stays empty.
            List<ClientAutomatedActionResult.FailedItemDescriptor> failedItems = new List<ClientAutomatedActionResult.FailedItemDescriptor>();
            string noExportDescription = RentaZoResourceManager.Instance.GetString("MidProjectExecuteCustomCodeAction.ProblemDescription.NotExportedDocument");
            string failedCodeExecOnDocDescription = RentaZoResourceManager.Instance.GetString("MidProjectExecuteCustomCodeAction.ProblemDescription.FailedCustomCodeExecution");
            string noCustomCodeOutputDescription = RentaZoResourceManager.Instance.GetString("MidProjectExecuteCustomCodeAction.ProblemDescription.MissingCustomCodeOutput");
            string docIncludedInViewsDescription = RentaZoResourceManager.Instance.GetString("MidProjectExecuteCustomCodeAction.ProblemDescription.DocumentIncludedInViews");
            string failedDocumentUpdateDescription = RentaZoResourceManager.Instance.GetString("MidProjectExecuteCustomCodeAction.ProblemDescription.NotUpdatedDocument");

            try
            {
                // With no selected documents neither branch runs, so the result is successful with
                // no failed items.
                if (documents.Count > 0 && settings.ExportDocsToXLIFF)
                {
                    // If nonexistent create the temp directory
                    if (!Directory.Exists(exportTempPath))
                    {
                        Directory.CreateDirectory(exportTempPath);
                    }

                    // Export the project documents to MQXLIFF format into the specified folder
                    IEnumerable<ExportResult> resultList = exportDocuments(context, documents, exportTempPath);

                    // Maps each output file to the document it is imported into, so that imports
                    // start only after every command has run. Add throws if two documents yield
                    // the same output path, and that exception leaves the method after the folder
                    // cleanup.
                    Dictionary<string, Guid> filePathToDocGuidMap = new Dictionary<string, Guid>();

                    // Executing the custom code based on the export results
                    foreach (ExportResult res in resultList)
                    {
                        if (!res.IsSuccessful)
                        {
                            failedItems.Add(
                                new ClientAutomatedActionResult.FailedItemDescriptor(
                                    context.ProjectDocument.TranslationInfos[res.DocumentGuid].Name,
                                    context.ProjectDocument.TranslationInfos[res.DocumentGuid].TargetLangCode,
                                    noExportDescription));
                        }
                        else
                        {
                            // The output path is derived from the exported file path. The same
                            // path is passed to the command as its output placeholder and is
                            // checked for existence after the run.
                            string modifiedOutputPath = CustomCodeExecutionFilePathHelper.GetOutputFilePath(res.ExportedFilePath);

                            // The executable is the configured command or tool ID inside the code
                            // folder for this custom code's GUID.
                            string fileName = Path.Combine(
                                context.ProjectDocument.CustomCodeExecutionManager.GetCodePath(settings.CustomCodeExecutionSettings.Guid),
                                settings.CustomCodeExecutionSettings.CommandOrToolId);

                            string arguments = getReplacedCommandLineArguments(
                                    context,
                                    settings,
                                    context.ProjectDocument.TranslationInfos[res.DocumentGuid],
                                    res.ExportedFilePath,
                                    modifiedOutputPath);

                            // A run counts as successful only on exit code 0; a start failure
                            // counts as a failure.
                            bool isSuccessfulExecution = runCustomCode(
                                fileName,
                                arguments,
                                settings.CustomCodeExecutionSettings.Timeout);

                            if (isSuccessfulExecution)
                            {
                                // Without import, the output file is not checked at all, and a
                                // successful run adds nothing to the failed items.
                                if (settings.ImportCustomCodeOutput)
                                {
                                    // When import is wanted, a zero exit code without an output
                                    // file is still reported as a failed item.
                                    if (File.Exists(modifiedOutputPath))
                                    {
                                        filePathToDocGuidMap.Add(modifiedOutputPath, res.DocumentGuid);
                                    }
                                    else
                                    {
                                        failedItems.Add(
                                            new ClientAutomatedActionResult.FailedItemDescriptor(
                                                context.ProjectDocument.TranslationInfos[res.DocumentGuid].Name,
                                                context.ProjectDocument.TranslationInfos[res.DocumentGuid].TargetLangCode,
                                                noCustomCodeOutputDescription));
                                    }
                                }
                            }
                            else
                            {
                                failedItems.Add(
                                    new ClientAutomatedActionResult.FailedItemDescriptor(
                                        context.ProjectDocument.TranslationInfos[res.DocumentGuid].Name,
                                        context.ProjectDocument.TranslationInfos[res.DocumentGuid].TargetLangCode,
                                        failedCodeExecOnDocDescription));
                            }
                        }
                    }

                    if (filePathToDocGuidMap.Count > 0 && settings.ImportCustomCodeOutput)
                    {
                        foreach (KeyValuePair<string, Guid> kv in filePathToDocGuidMap)
                        {
                            // Documents included in a view are not updated; they are reported as
                            // failed items instead.
                            if (context.ProjectDocument.IsTranslationDocumentIncludedInView(kv.Value))
                            {
                                failedItems.Add(
                                    new ClientAutomatedActionResult.FailedItemDescriptor(
                                        context.ProjectDocument.TranslationInfos[kv.Value].Name,
                                        context.ProjectDocument.TranslationInfos[kv.Value].TargetLangCode,
                                        docIncludedInViewsDescription));
                            }
                            else
                            {
                                // A failing update is logged and recorded for that document only,
                                // so one bad output file does not stop the remaining imports.
                                try
                                {
                                    updateDocument(context, kv.Value, kv.Key);
                                }
                                catch (Exception ex)
                                {
                                    Log.WriteError("There was and error during updating the project document based on the result of the custom code execution.", ex);

                                    failedItems.Add(
                                     new ClientAutomatedActionResult.FailedItemDescriptor(
                                         context.ProjectDocument.TranslationInfos[kv.Value].Name,
                                         context.ProjectDocument.TranslationInfos[kv.Value].TargetLangCode,
                                         failedDocumentUpdateDescription));
                                }
                            }
                        }
                    }
                }
                // If there is no document export then execute the custom code for each target document
                else if (documents.Count > 0)
                {
                    foreach (ProjectTranslationDocumentInfo docInfo in documents)
                    {
                        string fileName = Path.Combine(
                                context.ProjectDocument.CustomCodeExecutionManager.GetCodePath(settings.CustomCodeExecutionSettings.Guid),
                                settings.CustomCodeExecutionSettings.CommandOrToolId);

                        string arguments = getReplacedCommandLineArguments(
                            context,
                            settings,
                            docInfo);

                        bool isSuccessfulExecution = runCustomCode(
                            fileName,
                            arguments,
                            settings.CustomCodeExecutionSettings.Timeout);

                        // Failures in this branch carry only the description, without the document
                        // name or target language.
                        if (!isSuccessfulExecution)
                        {
                            failedItems.Add(
                                 new ClientAutomatedActionResult.FailedItemDescriptor(
                                     failedCodeExecOnDocDescription));
                        }
                    }
                }
            }
            finally
            {
                // try to Delete folder and files under the path
                try
                {
                    // Cleanup also runs when an export, a command or an import throws. Errors
                    // while deleting are swallowed, so they cannot replace the action's result or
                    // an exception already in flight.
                    if (Directory.Exists(exportTempPath))
                    {
                        IOHelper.DeleteDirectoryRetry(exportTempPath, true);
                    }
                }
                catch
                {
                    // just catch the exception silently
                }
            }

            // No exception is passed on. The document count is the number of selected documents
            // when exporting and 1 otherwise; for example, 3 exported documents with one missing
            // output give a failed result with count 3.
            return new ClientAutomatedActionResult(
                           failedItems.Count == 0,
                           null,
                           settings.ExportDocsToXLIFF ? context.DocumentGuids.Count : 1,
                           failedItems);
        }

        /// <summary>
        /// Builds the command line by replacing placeholders in the configured argument template.
        /// Without a document every per-document placeholder is set to n/a, so values from an
        /// earlier document do not carry into this call. With a document, the file paths are
        /// wrapped in double quotes so that paths containing spaces stay one argument.
        /// </summary>
        private string getReplacedCommandLineArguments(
            ClientAutomatedActionContext context,
            MidProjectExecuteCustomCodeSettings settings,
            ProjectTranslationDocumentInfo docInfo = null,
            string inputFilePath = null,
            string outputFilePath = null)
        {
            if (placeholderResolver == null)
            {
                Dictionary<ProjectTemplatePlaceholderType, string> staticPlaceholderValues
                    = new Dictionary<ProjectTemplatePlaceholderType, string>();

                staticPlaceholderValues.Add(ProjectTemplatePlaceholderType.ProjectGuid, context.ProjectGuid.ToString());
                // A project without a deadline expands the deadline placeholder to n/a.
                staticPlaceholderValues.Add(ProjectTemplatePlaceholderType.ProjectDeadline, context.ProjectDocument.ProjectInfo.CoreInfo.Deadline.HasValue
                    ? context.ProjectDocument.ProjectInfo.CoreInfo.Deadline.Value.ToString("yyyy-MM-ddTHH:mm:ssZ")
                    : "n/a");
                staticPlaceholderValues.Add(ProjectTemplatePlaceholderType.ProjectOwnerUserName, context.ProjectDocument.ProjectInfo.CoreInfo.CreatedBy);
                // The client user name takes the project creator, the same value as the owner,
                // while the project client placeholder is always n/a.
                staticPlaceholderValues.Add(ProjectTemplatePlaceholderType.ClientUserName, context.ProjectDocument.ProjectInfo.CoreInfo.CreatedBy);
                staticPlaceholderValues.Add(ProjectTemplatePlaceholderType.ProjectClient, "n/a");

                placeholderResolver = new PlaceholderResolver(staticPlaceholderValues);
            }

            if (docInfo == null)
            {
                placeholderResolver[ProjectTemplatePlaceholderType.ProjectTranslationDocumentGuid] = "n/a";

                placeholderResolver[ProjectTemplatePlaceholderType.CustomCodeExecutionInputPath] = "n/a";
                placeholderResolver[ProjectTemplatePlaceholderType.CustomCodeExecutionOutputPath] = "n/a";

                placeholderResolver[ProjectTemplatePlaceholderType.TargetDocumentDeadline] = "n/a";
                placeholderResolver[ProjectTemplatePlaceholderType.TargetLanguage2LetterCode] = "n/a";
                placeholderResolver[ProjectTemplatePlaceholderType.TargetLanguage3LetterCode] = "n/a";
            }
            else
            {
                placeholderResolver[ProjectTemplatePlaceholderType.ProjectTranslationDocumentGuid] = docInfo.DocumentGuid.ToString();

                placeholderResolver[ProjectTemplatePlaceholderType.CustomCodeExecutionInputPath] = $"\"{inputFilePath}\"";
                placeholderResolver[ProjectTemplatePlaceholderType.CustomCodeExecutionOutputPath] = $"\"{outputFilePath}\"";

                placeholderResolver[ProjectTemplatePlaceholderType.TargetLanguage3LetterCode] = docInfo.TargetLangCode;
                // A document deadline equal to the minimum timestamp counts as unset and becomes
                // n/a; otherwise it is converted to UTC before formatting.
                placeholderResolver[ProjectTemplatePlaceholderType.TargetDocumentDeadline] = !docInfo.Deadline.IsMinTimeStamp
                    ? docInfo.Deadline.AsUtcDateTime().ToString("yyyy-MM-ddTHH:mm:ssZ")
                    : "n/a";
                // The 2-letter code is derived from the document's target language code, the same
                // value used for the 3-letter placeholder.
                placeholderResolver[ProjectTemplatePlaceholderType.TargetLanguage2LetterCode] = Languages.LanguageData.GetIsoCode2LetterFromIsoCode3Letter(docInfo.TargetLangCode);
                placeholderResolver[ProjectTemplatePlaceholderType.TargetLanguage3LetterCode] = docInfo.TargetLangCode;
            }

            return placeholderResolver.GetReplacedString(settings.CustomCodeExecutionSettings.CommandLineArguments);
        }

        /// <summary>
        /// Exports the given documents as MQXLIFF into path for custom code execution and blocks
        /// until the export job inside the context's embedding job finishes. The controller is
        /// disposed after its export results are returned.
        /// </summary>
        private IEnumerable<ExportResult> exportDocuments(ClientAutomatedActionContext context, List<ProjectTranslationDocumentInfo> documents, string path)
        {
            using (AutomatedActionDocumentExportController exportController = new AutomatedActionDocumentExportController(
                                                context.ProjectDocument,
                                                documents.ToArray(),
                                                context.ProjectDocument.CreateExportControllerOptions(
                                                    ExportUnfinishedDocumentOptions.NoChange())))
            {

                exportController.PrepareMQXLIFFBilingualExportForCustomCodeExecution(path);

                ClientJobExecuterForEmbedded.RegisterClientJobAndWaitForFinish(context.EmbeddingJob, exportController, false, false, true);

                return exportController.ExportResults;
            }

        }

        /// <summary>
        /// Starts command with arguments and waits up to timeout seconds; WaitForExit takes
        /// milliseconds, so a timeout of 30 waits 30000 ms. A process still running then is killed
        /// before its exit code is read. Only exit code 0 gives true, and any exception, such as a
        /// missing executable, is logged and gives false.
        /// </summary>
        private bool runCustomCode(string command, string arguments, int timeout)
        {
            int exitCode = -1;

            try
            {
                ProcessStartInfo startInfo = new ProcessStartInfo(command, arguments)
                {
                    CreateNoWindow = false,
                    WindowStyle = ProcessWindowStyle.Hidden
                };

                using (Process process = Process.Start(startInfo))
                {
                    if (!process.WaitForExit(timeout * 1000))
                    {
                        process.Kill();
                    }

                    exitCode = process.ExitCode;
                }
            }
            catch (Exception e)
            {
                Log.WriteError("Custom code execution failed. " + e.Message);

                return false;
            }

            return exitCode == 0;
        }

        /// <summary>
        /// Imports the bilingual XLIFF file at path and merges its rows into the project document
        /// with documentGuid. Minor versions are created right before and right after the change,
        /// so the state before the update is kept as its own version. The update runs inside a
        /// document scope that is saved in full while keeping the recorded modification time and
        /// user. The scope is disposed before the second version is created.
        /// </summary>
        private void updateDocument(ClientAutomatedActionContext context, Guid documentGuid, string path)
        {
            #region Import result
            using (ImportTask task = new ImportTask(context.ProjectDocument.SourceLangCode, new ImportOptions(path, "")))
            {
                BilingualXliffImporter importer = new BilingualXliffImporter(task, null);
                // The import fills task with the rows and preview information that the updater
                // reads below, so it has to finish before the document scope is opened.
                importer.ImportDocument();

                // create minor version before updating the document
                context.ProjectDocument.VersionController.CreateMinor(
                    context.ProjectDocument.TranslationInfos[documentGuid].DocumentInfo,
                    new MinorVersionCreateParams(MinorCreationReason.RightBeforeUpdating, context.ProjectDocument.CreatedBy, null));

                using (TranslationDocumentScope docScope = new TranslationDocumentScope(context.ProjectDocument.TranslationInfos[documentGuid], context.ProjectDocument, false))
                {
                    // Segmentation reuse and marking changed rows as edited follow the default
                    // MQXLIFF update options; the last-modifier behavior is None.
                    Translation.SplitJoinResolvingUpdater updater = new Translation.SplitJoinResolvingUpdater(
                        DocUpdateOptionsMQXLIFF.Default.UseReceivedSegmentationIfPossible, false, Translation.BilingualUpdater.LastModifierUserBehaviors.None,
                        DocUpdateOptionsMQXLIFF.Default.MakeChangedRowsEdited, null);

                    updater.UpdateDocument(
                        docScope.Document.Accessor,
                        task.Content.RowsAsReadOnly(),
                        task.ExternalPreviewInfo
                        );

                    // A full save is requested before saving, so the save writes the whole updated
                    // document.
                    docScope.Document.SetFullSaveNeeded();
                    docScope.Document.SaveDocument(new Translation.Storage.SavePreferences(context.ProjectDocument.ProjectInfo.CoreInfo.CreatedBy)
                    {
                        KeepModifTimeAndUser = true
                    });
                }
                // create minor version after updating the document
                context.ProjectDocument.VersionController.CreateMinor(
                    context.ProjectDocument.TranslationInfos[documentGuid].DocumentInfo,
                    new MinorVersionCreateParams(MinorCreationReason.AfterUpdating, context.ProjectDocument.CreatedBy, null));
            }
            #endregion
        }
    }
}
