/*
 * Runs a translation memory import as a job, driven by parser events. The TMImporterBase
 * constructor subscribes handlers to the parser, hands it the job's progress context and a shared
 * TMImportResult. DoJob then runs Import and logs the parser's final message, to the job log and
 * optionally to a file, on success and on failure. LocalTMImporterBase opens a build session when
 * import starts, adds each parsed entry and tallies the outcome, then commits on finish unless an
 * entry raised a critical error. TMImporterBaseJobState holds the serializable data of an import.
 */
using System;
using System.IO;

using RentaZo.Activator.Common;
using RentaZo.Common.Job;
using RentaZo.Common.ResFx;
using RentaZo.TranslationMemory.Common;
using Bridarix.Utils;
using Bridarix.Utils.Application;
using Bridarix.Utils.Application.ErrorHandling;
using RentaZo.Common;
using RentaZo.TMEngineWrapper;
using TMException = RentaZo.TMEngineWrapper.TMException;

namespace RentaZo.TranslationMemory.Import
{
	public abstract class TMImporterBase<TGuiContext, TResumableContext> : JobBaseWithExecutionResumableContext<TGuiContext, TResumableContext>
		where TGuiContext: IGuiContext
		where TResumableContext : IResumableContext
	{
		protected ITMParser tmParser;
        protected TMGlobalInfo info;
        /// <summary>
        /// DoJob uses this as the global progress maximum; with one phase, section percentages also
        /// drive global progress.
        /// </summary>
        protected int phases;
		protected string filePathToImport;

		/// <summary>
		/// The same instance goes to the parser and gets per-entry counts in the local subclass;
		/// DoJob reads its ErrorsWarnings to set HasWarning.
		/// </summary>
		public TMImportResult ImportResult { get; protected set; }

        protected TMImporterBase(TMGlobalInfo info, string fileToImport, ITMParser tmParser)
        {
            this.info = info;
            this.tmParser = tmParser;
            phases = tmParser.Phases;
			filePathToImport = fileToImport;

            ImportResult = new TMImportResult();

            // From here on the parser calls the subclass's overrides; doDispose detaches every one
            // of these handlers.
            tmParser.ImportStarted += new ParseStartedEventHandler(tmImporter_ImportStarted);
            tmParser.EntryImported += new EntryParsedEventHandler(tmImporter_EntryImported);
            tmParser.ImportFinished += new ParseFinishedEventHandler(tmImporter_ImportFinished);
            tmParser.SectionProcessed += new SectionProcessedEventHandler(handleSectionProcessed);
            tmParser.PhaseStarted += new PhaseStartedEventHandler(handlePhaseStarted);
            tmParser.PhaseFinished += new PhaseFinishedEventHandler(handlePhaseFinished);

            tmParser.SetProgressContext(JobInfo);
            tmParser.ImportResult = ImportResult;

            JobInfo.Description = RentaZoResourceManager.Instance.GetString("TM.Import.Caption");
            JobInfo.HasNonGradualGlobalProgress = true;
			JobInfo.UnattendedJob = true;
        }

        protected abstract void tmImporter_ImportStarted(object sender, TMStorageBehavior storageBehavior);
        protected abstract void tmImporter_ImportFinished(object sender);
        protected abstract void tmImporter_EntryImported(object sender, TMEntry entry, int positionInSourceFile);

		/// <summary>
		/// Step progress runs 0–100: with one phase, 40 sets both bars to 40 of 100. With several
		/// phases, global progress moves only in handlePhaseFinished.
		/// </summary>
		protected void handleSectionProcessed(object sender, int percent)
		{
			JobInfo.MaxProgress = 100;
			JobInfo.CurrentProgress = percent;

			if (phases == 1)
			{
				JobInfo.MaxGlobalProgress = 100;
				JobInfo.CurrentGlobalProgress = percent;
			}
		}

        /// <summary>
        /// Whenever the parser reports preprocessing as finished at a phase start, the subclass
        /// hook and the status change run.
        /// </summary>
        protected void handlePhaseStarted(object sender, string name, bool reset)
        {
            JobInfo.StatusNewPhase(name);
            JobInfo.LogInfo(CommonProgressTexts.PhaseStart);

            if (tmParser.PreProcessingFinished)
            {
                onParserPreprocessingFinished();
                onStatusChanged();
            }
        }

		/// <summary>
		/// Resets the step bar and counts one finished phase toward the phases maximum.
		/// </summary>
		protected void handlePhaseFinished(object sender, bool step)
        {
            JobInfo.CurrentProgress = 0;
            JobInfo.CurrentGlobalProgress++;
            JobInfo.LogInfo(CommonProgressTexts.PhaseEnd);
            onStatusChanged();
        }

        protected virtual void onParserPreprocessingFinished()
        {
        }


        protected virtual void onStatusChanged()
        {
        }

		/// <summary>
		/// Removing the same method groups works because delegates of the same target and method
		/// compare equal.
		/// </summary>
		protected override void doDispose()
		{
			tmParser.ImportStarted -= this.tmImporter_ImportStarted;
            tmParser.EntryImported -= this.tmImporter_EntryImported;
            tmParser.ImportFinished -= this.tmImporter_ImportFinished;
            tmParser.SectionProcessed -= this.handleSectionProcessed;
            tmParser.PhaseStarted -= this.handlePhaseStarted;
            tmParser.PhaseFinished -= this.handlePhaseFinished;
		}

		public override void DoJob()
		{
			try
			{
				JobInfo.MaxGlobalProgress = phases;
				tmParser.Import();

				// True marks success; the message then goes to the job log and, when a path is
				// set, to a file.
				String log = tmParser.GetFinalMessage(true, null);
				JobInfo.LogInfo(log);

				if (!String.IsNullOrEmpty(tmParser.LogFilePath))
				{
					// False means overwrite: an existing log file is replaced, not appended to.
					using (StreamWriter logWriter = new StreamWriter(tmParser.LogFilePath, false))
					{
						logWriter.Write(log);
					}
				}

				// Any recorded problem, skipped or failed, flags the job with a warning.
				JobInfo.HasWarning = ImportResult.ErrorsWarnings.Count > 0;
			}
			catch (Exception e)
			{
				// The failure message includes the exception; the bare throw below keeps its stack
				// trace.
				String log = tmParser.GetFinalMessage(false, e);
				JobInfo.LogInfo(log);

				// As on the success path, a null or empty path skips writing the log file.
				if (!String.IsNullOrEmpty(tmParser.LogFilePath))
				{
					using (StreamWriter logWriter = new StreamWriter(tmParser.LogFilePath, false))
					{
						logWriter.Write(log);
					}
				}

				throw;
			}
		}
	}

	public abstract class LocalTMImporterBase<TGuiContext, TResumableContext> : TMImporterBase<TGuiContext, TResumableContext>
		where TGuiContext: IGuiContext
		where TResumableContext : IResumableContext
	{
		/// <summary>
		/// Created at import start, used for each entry, committed and disposed at import finish.
		/// </summary>
		protected BuildSession buildSession;
		protected TMStorageBehavior storageBehavior;
		/// <summary>
		/// Set when an entry's exception is judged critical; blocks the commit.
		/// </summary>
		protected bool hadCriticalException;

        protected LocalTMImporterBase(TMGlobalInfo info, string fileToImport, ITMParser tmParser)
            : base(info, fileToImport, tmParser)
        {
        }

        protected override void tmImporter_ImportStarted(object sender, TMStorageBehavior storageBehavior)
        {
            this.storageBehavior = storageBehavior;
            buildSession = CreateBuildSession();
        }

        /// <summary>
        /// Commit is skipped after a critical error, the session is disposed either way, and the
        /// field is cleared so later entries throw.
        /// </summary>
        protected override void tmImporter_ImportFinished(object sender)
        {
            if (buildSession != null)
            {
                try
                {
                    if (!hadCriticalException)
                    {
                        buildSession.Commit();
                    }
                }
                finally
                {
                    buildSession.TryDispose();
                }
            }

            buildSession = null;
        }

        protected override void tmImporter_EntryImported(object sender, TMEntry entry, int positionInSourceFile)
        {
            // An entry arriving before import start or after import finish throws here.
            if (buildSession == null)
            {
                throw new InvalidOperationException();
            }

            // Only TMException is handled; any other exception leaves this handler unrecorded in
            // ImportResult.
            try
            {
                TMStorageResult imported = buildSession.AddEntry(entry, storageBehavior);
                // Counted as soon as AddEntry returns, before its change is classified.
                ImportResult.EntriesImported++;

                switch (imported.StorageChange)
                {
                    case TMStorageChanges.NewEntry:
                        ImportResult.TMNewEntries++;
                        break;
                    case TMStorageChanges.ExistingChanged:
                        ImportResult.TMExistingChanged++;
                        break;
                    case TMStorageChanges.ExistingKept:
                        ImportResult.TMExistingKept++;
                        break;
                    default:
                        Veri.Fy(false, string.Format("Invalid importResult: {0}", imported.StorageChange.ToString()));
                        break;
                }
            }
            catch (TMException tmEx)
            {
                // Codes 143, 142 and 141 add a Skipped entry only; any other TMException is
                // counted as failed.
                if (tmEx.Code == 143)
                {
                    ImportResult.SkippedBadCustomValue++;
                    ImportResult.ErrorsWarnings.Add(new TMImportLogProblem()
                    {
                        LineNumber = positionInSourceFile,
                        Problem = TMImportLogProblem.ProblemType.Skipped,
                        Exception = new UserException(ExceptionMessageSources.IDMessageTables, "TM.Import.Error.BadCustomPropValue")
                    });
                }
                else if (tmEx.Code == 142 || tmEx.Code == 141)
                {
                    ImportResult.SkippedUndefinedCustomFieldOrVal++;
                    ImportResult.ErrorsWarnings.Add(new TMImportLogProblem()
                    {
                        LineNumber = positionInSourceFile,
                        Problem = TMImportLogProblem.ProblemType.Skipped,
                        Exception = new UserException(ExceptionMessageSources.IDMessageTables, "TM.Import.Error.UndefinedCustomFieldOrValue")
                    });
                }
                else
                {
                    ImportResult.FailedTMError++;
                    ImportResult.ErrorsWarnings.Add(new TMImportLogProblem()
                    {
                        LineNumber = positionInSourceFile,
                        Problem = TMImportLogProblem.ProblemType.Failed,
                        Exception = tmEx
                    });
                }

                // After the problem is recorded, only a critical severity rethrows and blocks the
                // commit; otherwise the error is swallowed and the import goes on with the next
                // entry.
                ContinueMode cont = new ContinueMode();
                ErrorSeverity errSev = ExceptionHandlerHelper.CheckIfHasCritical(tmEx, null, ref cont);

                if (errSev == ErrorSeverity.Critical)
                {
                    hadCriticalException = true;
                    throw;
                }
            }
        }

        protected abstract BuildSession CreateBuildSession();
	}

    /// <summary>
    /// Serializable record for resuming an import: target TM, source file and format, results so
    /// far and parser state.
    /// </summary>
    [Serializable]
    public abstract class TMImporterBaseJobState : ResumableJobStateBase
    {
        public readonly TMGlobalInfo TMInfo;
        public readonly string FilePath;
        public readonly TMImportSourceFormat SourceFormat;
        public readonly TMImportResult ImportResult;
        public readonly TMParserState ParserState;

        protected TMImporterBaseJobState(
            TMGlobalInfo tmInfo,
            string filePath,
            TMImportSourceFormat sourceFormat,
            TMImportResult importResult,
            TMParserState parserState)
        {
            TMInfo = tmInfo;
            FilePath = filePath;
            SourceFormat = sourceFormat;
            ImportResult = importResult;
            ParserState = parserState;
        }
    }
}
