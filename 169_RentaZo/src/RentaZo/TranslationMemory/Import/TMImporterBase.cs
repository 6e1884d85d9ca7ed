/*
 * Runs a translation-memory import as a job by driving an ITMParser and turning its events into
 * JobInfo progress. The constructor subscribes to six parser events, hands the parser this job's
 * ImportResult and progress context, and sets the job's description and type. DoJob sets the
 * global maximum to the parser's phase count, runs the import, then logs the parser's final
 * message and writes it to the parser's log file on both success and failure. Subclasses handle
 * the start, entry and finish events; doDispose detaches every handler.
 */
using System.IO;
using Bridarix.Utils;
using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.TMEngineWrapper;
using RentaZo.TranslationMemory.Common;
// using RentaZo.TranslationMemory.Engine; (no part holds this namespace)

namespace RentaZo.TranslationMemory.Import
{
	public abstract class TMImporterBase<TGuiContext> : JobBaseWithExecutionContext<TGuiContext> where TGuiContext : IGuiContext
	{
		/// <summary>
		/// The parser that does the actual work from its side
		/// </summary>
		protected ITMParser tmParser;

		/// <summary>
		/// TM global info
		/// </summary>
		protected TMGlobalInfo info;

		/// <summary>
		/// Number of phases this importer can go through
		/// </summary>
		protected int phases;

		/// <summary>
		/// The path of the file to import
		/// </summary>
		protected string filePathToImport;

		public TMImportResult ImportResult { get; protected set; }

		/// <summary>
		/// The phase count is read once here, so a parser whose Phases changes later will not
		/// update the global progress maximum.
		/// </summary>
		protected TMImporterBase(TMGlobalInfo info, string fileToImport, ITMParser tmParser)
		{
			this.info = info;
			this.tmParser = tmParser;
			this.phases = tmParser.Phases;
			this.filePathToImport = fileToImport;

			ImportResult = new TMImportResult();

			tmParser.ImportStarted += this.tmImporter_ImportStarted;
			tmParser.EntryImported += this.tmImporter_EntryImported;
			tmParser.ImportFinished += this.tmImporter_ImportFinished;

			tmParser.SectionProcessed += this.handleSectionProcessed;
			tmParser.PhaseStarted += this.handlePhaseStarted;
			tmParser.PhaseFinished += this.handlePhaseFinished;

			tmParser.SetProgressContext(base.JobInfo);
			tmParser.ImportResult = this.ImportResult;

			base.JobInfo.Description = RentaZoResourceManager.Instance.GetString("TM.Import.Caption");
			base.JobInfo.HasNonGradualGlobalProgress = true;
			base.JobInfo.JobTypeId = JobTypeIds.ImportTM;
		}

		#region /// Import parser events /// ***

		protected abstract void tmImporter_ImportStarted(object sender, TMStorageBehavior storageBehavior);
		protected abstract void tmImporter_ImportFinished(object sender);
		protected abstract void tmImporter_EntryImported(object sender, TMEntry entry, int positionInSourceFile);

		protected void handleSectionProcessed(object sender, int percent)
		{
			// used for the status gui
			base.JobInfo.MaxProgress = 100;
			base.JobInfo.CurrentProgress = percent;
			// With one phase, the section percent also drives global progress on a 0–100 scale.
			// With more phases, global progress counts finished phases instead.
			if(phases == 1)
			{
				base.JobInfo.MaxGlobalProgress = 100;
				base.JobInfo.CurrentGlobalProgress = percent;
			}
		}

		protected void handlePhaseStarted(object sender, string name, bool reset)
		{
			base.JobInfo.StatusNewPhase(name);
			base.JobInfo.LogInfo(CommonProgressTexts.TaskStarted);
			// This is checked at each phase start, so once the parser reports preprocessing
			// finished, both hooks run again at every later phase start.
			if (tmParser.PreProcessingFinished)
			{
				this.onParserPreprocessingFinished();
				this.onStatusChanged();
			}
		}

		protected void handlePhaseFinished(object sender, bool step)
		{
			base.JobInfo.CurrentProgress = 0;
			// For example, with phases = 3, after two PhaseFinished events global progress reads 2
			// of 3.
			base.JobInfo.CurrentGlobalProgress += 1;
			base.JobInfo.LogInfo(CommonProgressTexts.ConfirmedZero);

			this.onStatusChanged();
		}

		protected virtual void onParserPreprocessingFinished()
		{
		}

		protected virtual void onStatusChanged()
		{
		}
		#endregion

		/// <summary>
		/// Detaches the same handlers attached in the constructor, so the parser stops calling into
		/// a disposed job.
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
				base.JobInfo.MaxGlobalProgress = phases;
				tmParser.Import();
				var finalMessage = tmParser.GetFinalMessage(true, null);
				base.JobInfo.LogInfo(finalMessage);
				if (!string.IsNullOrEmpty(tmParser.LogFilePath))
				{
					// The false argument overwrites any existing log file rather than appending to
					// it.
					using (var logWriter = new StreamWriter(tmParser.LogFilePath, false))
					{
						logWriter.Write(finalMessage);
					}
				}

				// The warning flag depends only on problems recorded in the shared ImportResult
				// during the import.
				base.JobInfo.HasWarning = ImportResult.ErrorsWarnings.Count > 0;
			}
			catch (System.Exception e)
			{
				var finalMessage = tmParser.GetFinalMessage(false, e);
				base.JobInfo.LogInfo(finalMessage);
				if (!string.IsNullOrEmpty(tmParser.LogFilePath))
				{
					using (var logWriter = new StreamWriter(tmParser.LogFilePath, false))
					{
						logWriter.Write(finalMessage);
					}
				}
				// The failure message is logged and written first; the exception is then rethrown
				// with its stack trace intact.
				throw;
			}
		}
	}
}
