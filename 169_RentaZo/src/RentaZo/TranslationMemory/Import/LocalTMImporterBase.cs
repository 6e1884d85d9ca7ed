/*
 * Feeds parsed translation-memory entries into a local storage session while a parser raises its
 * start, entry and finish events. When the import starts, a session is created: a maintenance
 * session if the parser asks for the fast bulk method, otherwise a build session. Each parsed
 * entry is added to that session, and per-entry TM errors are counted and logged. When the import
 * finishes, the session is completed and disposed. A manual-reset event records whether an import
 * is running, so Cancel can wait for the finish handler. ManualTmxImportSettings is a separate
 * immutable holder for manual TMX import options.
 */
using System;
using RentaZo.Common;
using RentaZo.TranslationMemory.Common;
using RentaZo.TranslationMemory;
using RentaZo.Common.Job;
using Bridarix.Utils.Application;
using Bridarix.Utils.Application.ErrorHandling;

namespace RentaZo.TranslationMemory.Import
{
    public abstract class LocalTMImporterBase<TGuiContext>
        : TMImporterBase<TGuiContext>
        where TGuiContext : IGuiContext
    {
        #region Members

        /// <summary>
        /// Created in tmImporter_ImportStarted and disposed and cleared when the import finishes or
        /// in doDispose, whichever runs first. It is null outside a running import.
        /// </summary>
        protected ITMImportSession importSession = null;
        protected TMStorageBehavior storageBehavior;

        /// <summary>
        /// Starts signaled, so Cancel returns at once when no import has started. It is reset in
        /// tmImporter_ImportStarted and set again at the end of tmImporter_ImportFinished.
        /// </summary>
        protected System.Threading.ManualResetEvent importFinished;
        /// <summary>
        /// Set when an entry error is judged critical; it keeps tmImporter_ImportFinished from
        /// calling OnImportFinished on the session after such an error.
        /// </summary>
        protected bool hadCriticalException = false;

        #endregion

        protected LocalTMImporterBase(TMGlobalInfo info, string fileToImport, ITMParser tmParser)
            : base(info, fileToImport, tmParser)
        {
            // Counts one phase more than the base class does.
            phases++;
            importFinished = new System.Threading.ManualResetEvent(true);
        }

        public override void Cancel()
        {
            base.Cancel();
            // Blocks until tmImporter_ImportFinished has disposed the session and set the event,
            // so Cancel never returns while the session is still open.
            importFinished.WaitOne();
        }

        #region TMImporterBase Members

        protected abstract IBuildSession CreateBuildSession();
        protected abstract IMaintenanceSession CreateMaintenanceSession();

        protected override void tmImporter_ImportStarted(object sender, TMStorageBehavior storageBehavior)
        {
            importFinished.Reset();

            this.storageBehavior = storageBehavior;

            // For TMCsvParser this is true when the source file exceeds 20,480,000 bytes. Only the
            // maintenance session also receives the TM info.
            if (tmParser.FastBulkMethodNeeded)
            {
                importSession = new ImportWithMaintenanceSession(CreateMaintenanceSession(), ImportResult, jobInfo, info);
            }
            else
            {
                importSession = new ImportWithBuildSession(CreateBuildSession(), ImportResult, jobInfo);
            }
        }

        protected override void tmImporter_EntryImported(object sender, TMEntry entry, int positionInSourceFile)
        {
            try
            {
                importSession.AddEntry(entry, storageBehavior);
            }
            // Custom value
            catch (TMException e)
            {
                // Only TMException is handled here. The two recognized custom-property cases are
                // counted and logged as skipped entries; any other code counts as a failure and
                // logs the exception itself. Other exception types propagate unchanged.
                if (e.Code == (int)eTMError.TME_BAD_CUSTOM_PROP_VALUE)
                {
                    ImportResult.SkippedBadCustomValue++;
                    ImportResult.ErrorsWarnings.Add(new TMImportLogProblem()
                    {
                        LineNumber = positionInSourceFile,
                        Problem = TMImportLogProblem.ProblemType.Skipped,
                        Exception = new UserException(ExceptionMessageSources.JobFrontend, "TM.Import.Error.BadCustomPropValue")
                    });
                }
                else if (e.Code == (int)eTMError.TME_NONEXISTENT_CUSTOM_PROP || e.Code == (int)eTMError.TME_NONEXISTENT_CUSTOM_PROP_VALUE)
                {
                    ImportResult.SkippedUndefinedCustomFieldOrVal++;
                    ImportResult.ErrorsWarnings.Add(new TMImportLogProblem()
                    {
                        LineNumber = positionInSourceFile,
                        Problem = TMImportLogProblem.ProblemType.Skipped,
                        Exception = new UserException(ExceptionMessageSources.JobFrontend, "TM.Import.Error.UndefinedCustomFieldOrValue")
                    }); ;
                }
                else
                {
                    ImportResult.FailedTMError++;
                    ImportResult.ErrorsWarnings.Add(new TMImportLogProblem()
                    {
                        LineNumber = positionInSourceFile, 
                        Problem = TMImportLogProblem.ProblemType.Failed, 
                        Exception = e
                    });
                }

                // A non-critical error is swallowed, so the parser goes on with the next entry. A
                // critical one flags the importer and is rethrown with its original stack trace.
                ContinueMode continueMode = default(ContinueMode);
                var result = Bridarix.Utils.Application.ErrorHandling.ExceptionHandlerHelper.CheckIfHasCritical(e, null, ref continueMode, null);
                if (result == ErrorSeverity.Critical)
                {
                    hadCriticalException = true;
                    throw;
                }
            }
        }

        protected override void tmImporter_ImportFinished(object sender)
        {
            try
            {
                // The session is null if the import never started. After a critical error, the
                // session is disposed without being finished.
                if (!hadCriticalException && importSession != null)
                    importSession.OnImportFinished();
            }
            finally
            {
                if (importSession != null)
                {
                    importSession.Dispose();
                    importSession = null;
                }

                // Set inside finally, so a Cancel waiting on the event is released even when
                // OnImportFinished throws.
                importFinished.Set();
            }
        }

        protected override void doDispose()
        {
            base.doDispose();

            // Covers the case where the finish handler never ran; clearing the field prevents a
            // second Dispose.
            if (importSession != null)
            {
                importSession.Dispose();
                importSession = null;
            }
        }

        #endregion
    }

    /// <summary>
    /// Immutable bundle of the source and target language codes, TMX settings and log path for a
    /// manual TMX import, all assigned once in the constructor.
    /// </summary>
    public class ManualTmxImportSettings
    {
        public readonly string SourceLangCode;
        public readonly string TargetLangCode;
        public readonly TMXImportSettings TMXImportSettings;
        public readonly string LogPath;
        public ManualTmxImportSettings(string sourceLangCode, string targetLangCode, TMXImportSettings tmxImportSettings, string logPath)
        {
            this.SourceLangCode = sourceLangCode;
            this.TargetLangCode = targetLangCode;
            this.TMXImportSettings = tmxImportSettings;
            this.LogPath = logPath;
        }
    }
}
