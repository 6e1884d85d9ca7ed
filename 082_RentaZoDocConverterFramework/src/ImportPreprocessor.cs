/*
 * Runs the configured pre-process actions on an import's source file at most once per original
 * path, even when several import tasks for that file reach it on different threads. The first
 * caller to register a path runs the actions and then publishes either the resulting file path or
 * the captured exception. Later callers block until that is done, then rethrow the same failure or
 * reuse the result. When the original is to be preserved, the actions work on a copy in the temp
 * working folder and the task's options are redirected to that copy. Dispose releases the executor
 * and each stored wait handle.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Threading;
using RentaZo.Common;
using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.TranslationEnvironment;

namespace RentaZo.DocConverterFramework
{
    public class ImportPreprocessor: IDisposable
    {
        /// <summary>
        /// Shared result of one path's pre-processing. ResultingFilePath and Failure are written
        /// before IsReady is set, and waiting threads read them only after it is set.
        /// </summary>
        private class PreprocessResultFuture
        {
            public string ResultingFilePath;
            public readonly ManualResetEvent IsReady = new ManualResetEvent(false);
            public ExceptionDispatchInfo Failure;
        }

        private readonly IReadOnlyCollection<PreProcessAction> preProcessActions;
        private readonly IImportExportCustomActionExecService actionExecutor;
        /// <summary>
        /// Keys ignore letter case, so two paths that differ only in case share one run.
        /// </summary>
        private readonly ConcurrentDictionary<string, PreprocessResultFuture> preprocessBySourceFile = new ConcurrentDictionary<string, PreprocessResultFuture>(StringComparer.InvariantCultureIgnoreCase);

        public ImportPreprocessor(IImportExportCustomActionExecService actionExecutor, IEnumerable<PreProcessAction> preProcessActions)
        {
            // A null action list stays null, and ExecutePreProcessIfNeeded then returns at once.
            this.preProcessActions = preProcessActions?.ToList()?.AsReadOnly();
            this.actionExecutor = actionExecutor;
        }

        public void ExecutePreProcessIfNeeded(ImportTask currentImportTask, IProgressContext progress, bool preserveOriginalInputFile)
        {
            if (actionExecutor == null)
            {
                // when snippet converter - there is no scriptExecutor
                return;
            }

            if (preProcessActions == null)
            {
                return;
            }

            if (currentImportTask.ImportOptions.BilingualFormat != ImportOptions.BilingualFormats.No)
            {
                // never execute pre-processing for bilingual doc
                return;
            }

            // Files are matched on OriginalPathWithoutVersion, but runs are deduplicated on
            // OriginalPath. The query is lazy and is enumerated again when the actions run.
            var preprocessActionsForThisFile = preProcessActions.Where(x => x.IsFileMatch(currentImportTask.OriginalPathWithoutVersion));

            if (!preprocessActionsForThisFile.Any())
            {
                return;
            }

            var preprocessResult = new PreprocessResultFuture();
            // TryAdd is atomic, so for any path exactly one caller gets true and runs the actions.
            bool addedNewValue = this.preprocessBySourceFile.TryAdd(currentImportTask.ImportOptions.OriginalPath, preprocessResult);

            if (addedNewValue)
            {
                // this thread added the new task.
                try
                {
                    preprocessResult.ResultingFilePath = ExecutePreProcessing(currentImportTask, progress, preserveOriginalInputFile, preprocessActionsForThisFile);
                }
                catch (Exception ex)
                {
                    // The failure is stored before the rethrow so that waiting threads can raise
                    // the same exception.
                    preprocessResult.Failure = ExceptionDispatchInfo.Capture(ex);
                    throw;
                }
                finally
                {
                    // Setting the event in finally releases waiting threads on both success and
                    // failure.
                    preprocessResult.IsReady.Set();
                }
            }
            else
            {
                // this thread obtained an existing instance
                preprocessResult = this.preprocessBySourceFile[currentImportTask.ImportOptions.OriginalPath];
                preprocessResult.IsReady.WaitOne();
                // ExceptionDispatchInfo.Throw rethrows the first thread's exception with its
                // original stack trace.
                preprocessResult.Failure?.Throw();
            }

            // output
            if (preserveOriginalInputFile)
            {
                // An override that is already set is kept, so the first original path is still
                // recorded when actions are chained.
                if (currentImportTask.ImportOptions.GetAspect<SourceFilePathOverrideAspect>() == null)
                {
                    // if someone would have overridden that we should not replace it (could be a cascaded actions attempted)
                    currentImportTask.ImportOptions.SetAspect(new SourceFilePathOverrideAspect(currentImportTask.ImportOptions.OriginalPath, true));
                }
                // A waiting thread reuses the path from the thread that ran the actions, so the
                // redirect target depends on that thread's preserve flag.
                currentImportTask.ImportOptions.ResetOriginalFilePath(preprocessResult.ResultingFilePath, Path.GetFileName(preprocessResult.ResultingFilePath));
            }
        }

        /// <summary>
        /// Actions run in order on the same file, so each one sees the previous one's output. The
        /// first failed action stops the run with an exception that says whether it timed out or
        /// produced no output.
        /// </summary>
        private string ExecutePreProcessing(ImportTask currentImportTask, IProgressContext progress, bool preserveOriginalInputFile, IEnumerable<PreProcessAction> preprocessActionsForThisFile)
        {
            progress?.LogInfoLocalized(ExceptionMessageSources.System, "TranslationDocExporter.ExecutingCustomCode");
            
            string targetFile = currentImportTask.ImportOptions.OriginalPath;

            // apply custom actions
            if (preserveOriginalInputFile)
            {
                // copy to temp file
                targetFile = Path.Combine(currentImportTask.TempWorkingDirFolder, Path.GetFileName(currentImportTask.ImportOptions.OriginalPath));
                currentImportTask.FileSystem.File.Copy(currentImportTask.ImportOptions.OriginalPath, targetFile, true);
            }

            foreach (PreProcessAction preProcessAction in preprocessActionsForThisFile)
            {
                // An action that is not allowed to run is skipped with a warning and does not fail
                // the import.
                if (actionExecutor.CustomCodeExecutionIsAllowed(preProcessAction.ActionId))
                {
                    var scriptExecutionResult = this.actionExecutor.Execute(preProcessAction.ActionId, targetFile, currentImportTask.ImportOptions.TargetLangCodes);
                    if (!scriptExecutionResult.Success)
                    {
                        if (scriptExecutionResult.TimedOut)
                        {
                            throw new CustomCodeExecutionFailedException(preProcessAction.ScriptName, true, false, null);
                        }
                        else if (scriptExecutionResult.MissingOutput)
                        {
                            throw new CustomCodeExecutionFailedException(preProcessAction.ScriptName, false, true, scriptExecutionResult.ExitCode);
                        }
                        else
                        {
                            throw new CustomCodeExecutionFailedException(preProcessAction.ScriptName, false, false, scriptExecutionResult.ExitCode);
                        }
                    }
                }
                else
                {
                    progress?.LogWarningLocalized(ExceptionMessageSources.System, "Project.Export.CustomCodeExecutionSkipped.Message", preProcessAction.ScriptName);
                }
            }

            return targetFile;
        }

        public void Dispose()
        {
            ((IDisposable)this.actionExecutor)?.Dispose();
            // Every stored future's wait handle is disposed here.
            foreach (var future in this.preprocessBySourceFile.Values)
            {
                future.IsReady.Dispose();
            }
        }
    }
}
