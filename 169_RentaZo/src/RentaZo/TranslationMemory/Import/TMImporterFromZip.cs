using System;
using System.IO;
using Bridarix.Utils;
using Bridarix.Utils.Application;
using RentaZo.Common;
using RentaZo.Common.AsyncWorkUnit;
using RentaZo.Common.Job;
using RentaZo.Common.PerformanceCounters;
using RentaZo.Common.ResFx;
using RentaZo.Common.ResFx.Heavy;
using RentaZo.TMEngineWrapper;
using RentaZo.TranslationMemory.Common;
using Microsoft.Extensions.DependencyInjection;
using ErrorHandling = Bridarix.Utils.Application.ErrorHandling;
using TMException = RentaZo.TMEngineWrapper.TMException;

namespace RentaZo.TranslationMemory.Import
{

	/// <summary>
	/// Imports TM from a .qtm4 archive (.zip really).
	///	
	/// In any case, this is not run in the gui thread. It's run by the job maintenance thread.
	/// So do not update any interface controls from within this class.
	/// </summary>
	public class TMImporterFromZip : ResourceImporterFromZip<TMEntry>, IWorkUnitJob
	{
		public string JobTypeId { get { return JobTypeIds.ImportTM; } }

		/// <summary>
		/// Global info.
		/// </summary>
		private readonly TMGlobalInfo globalInfo;
		/// <summary>
		/// Min tmEngine.
		/// </summary>
		private readonly RentaZo.TMEngineWrapper.TranslationMemory translationMemory;
		/// <summary>
		/// The session where one can add entries.
		/// </summary>
		private IBuildSession buildSession;
		/// <summary>
		/// Tells how to store entries.
		/// </summary>
		private readonly TMStorageBehavior tmStorageBehavior;

		private bool hadCriticalError;
		private readonly TMImportResult importResult = new TMImportResult();

		public EventHandler<TMGlobalInfo> ImportFinished;

		private BatchOperationMeasurementHelper measurementHelper = new BatchOperationMeasurementHelper(2);

		/// <summary>.ctor
		/// Note that this constructor does not register gInfo as a locked resource. If you
		/// need that, you should do that elsewhere.
		/// </summary>
		/// <param name="info">TM to import to. WARNING: unlike the rest of the system, the import is *not* incremental:
		/// if the original TM was defined in terms of some languages, then all of the properties, picklists etc. will
		/// be overriden by the import file.
		/// </param>
		/// <param name="tm">The min TM engine.</param>
		/// <param name="pathToImportFrom">Archive path to import.</param>
		/// <param name="masterJobInfo">The JobInfo of the job in which we run now.</param>
		/// <param name="importSettings">The settings detailed in a TMStorageBehavior that define
		/// how entries are stored.</param>
		public TMImporterFromZip(TMGlobalInfo info, RentaZo.TMEngineWrapper.TranslationMemory tm,
			string pathToImportFrom, IJobInfoProvider masterJobInfo, TMImportParams importSettings)
			: base(
				pathToImportFrom,
				masterJobInfo,
				true,
				buf => new TMEntry(buf)
				)
		{
			// Both a null TM and an empty path are reported as ArgumentNullException without a
			// parameter name.
			if (info == null || string.IsNullOrEmpty(pathToImportFrom))
				throw new ArgumentNullException();
			if (info.ReadOnly)
				throw new ArgumentException("Cannot import into readonly TM."); // the gui should ensure this
			if (!File.Exists(pathToImportFrom))
				throw new ArgumentException("No file existst at the specified path.");

			this.globalInfo = info;
			this.translationMemory = tm;
			if (importSettings == null)
			{
				// With no settings given, the default import storage behavior is used.
				tmStorageBehavior = TMStorageBehavior.CreateImport();
			}
			else
			{
				this.tmStorageBehavior = importSettings.TMStorageBehavior;
			}

			base.JobInfo.Description = String.Format(RentaZoResourceManager.Instance.GetString("JobManagement.JobDescription.TMImporterFromZip"), globalInfo.Name);
			base.JobInfo.JobTypeId = JobTypeIds.ImportTM;
		}

		/// <summary>
		/// Initiates a build session.
		/// </summary>
		protected override void initResource()
		{
			// The session is tagged as a lifecycle-managed resource; UpdateResourceLastUsedTime
			// touches it to keep it alive during a long import.
			this.buildSession = TMOperationsHelper.GetBuildSession(globalInfo.TMEngineType, globalInfo.Name, translationMemory, LifecycleManagedResourceTag.ImportTM);// In time this is disposed when job is finished.
		}

		protected override void addEntry(TMEntry entry)
		{
			measurementHelper.OperationStarted((byte)BatchOperationMeasurementHelper.MeasureComponent.ImportTM);
			// The archive carries the source position in Key; it is kept for the problem log and
			// Key is cleared before the entry is stored.
			int posInSrcFile = entry.Key;
			entry.Key = TMEntry.NONE;
			try
			{
				TMStorageResult isr;
				// Two nested timings: ImportTM covers the whole entry including error handling, TM
				// covers only the engine call.
				measurementHelper.OperationStarted((byte)BatchOperationMeasurementHelper.MeasureComponent.TM);
				try
				{
					isr = buildSession.AddEntry(entry, tmStorageBehavior);
				}
				finally
				{
					measurementHelper.OperationFinished((byte)BatchOperationMeasurementHelper.MeasureComponent.TM);
				}
				// Counted only after AddEntry returns, so entries that throw are not included in
				// EntriesImported.
				this.importResult.EntriesImported++;
				switch (isr.StorageChange)
				{
					case TMStorageChanges.NewEntryAdded:
						this.importResult.TMNewEntries++;
						break;
					case TMStorageChanges.ExistingEntryChanged:
						this.importResult.TMExistingChanged++;
						break;
					case TMStorageChanges.ExistingEntryKept:
						this.importResult.TMExistingKept++;
						break;
					default:
						// nothing changed is a programming error - should never encounter that
						// NotUsed can only occur if we pass in a NullImportTMStorageBehavior, which we don't - bug if we do
						Veri.Fy(false, string.Format("Invalid importResult: {0}", isr.StorageChange.ToString()));
						break;
				}
			}
			catch (TMException e)
			{
				// A bad custom value is counted as skipped only, so one entry adds one log
				// problem.
				if (e.Code == TMException.ERROR_UNDEFINED_BAD_CUSTOM_PROP_VALUE)
				{
					importResult.SkippedBadCustomValue++;
					importResult.ErrorsWarnings.Add(new TMImportLogProblem
					{
						LineNumber = posInSrcFile,
						Problem = TMImportLogProblem.ProblemType.Skipped,
						Exception = new UserException("TM.Import.Error.BadCustomPropValue")
					});
				}
				else if (e.Code == TMException.ERROR_UNDEFINED_CUSTOM_PROP_OR_VALUE
					|| e.Code == TMException.ERROR_QTMIMPORT_BADCUSTOMPROP)
				{
					importResult.SkippedUndefinedCustomFieldOrVal++;
					importResult.ErrorsWarnings.Add(new TMImportLogProblem
					{
						LineNumber = posInSrcFile,
						Problem = TMImportLogProblem.ProblemType.Skipped,
						Exception = new UserException("TM.Import.Error.UndefinedCustomFieldOrValue")
					});
				}

				else
				{
					// Every other TMException is counted here, excluding the two skipped kinds
					// handled above.
					importResult.FailedTMError++;
					importResult.ErrorsWarnings.Add(new TMImportLogProblem
					{
						LineNumber = posInSrcFile,
						Problem = TMImportLogProblem.ProblemType.Failed,
						Exception = e
					});
				}

				var mode = new ContinueMode();
				var sev = ErrorHandling.ExceptionHandlerHelper.CheckIfHasCritical(e, null, ref mode, null);
				// Only fatal errors stop the import; the flag prevents commitResource from
				// committing a partial result.
				if (sev == ErrorHandling.ErrorSeverity.Fatal)
				{
					this.hadCriticalError = true;
					throw;
				}

				// It's a recoverable error, eg. bad data in file, so we just skip this entry.
			}
			finally
			{
				measurementHelper.OperationFinished((byte)BatchOperationMeasurementHelper.MeasureComponent.ImportTM);
			}
		}

		protected override void commitResource()
		{
			// No commit after a fatal error, and ImportFinished is raised only after a successful
			// commit.
			if (null != this.buildSession && !this.hadCriticalError)
			{
				this.measurementHelper.GlobalOperationStarted();
				try
				{
					this.buildSession.Commit();
					this.ImportFinished?.Invoke(this, globalInfo);
				}
				finally
				{
					this.measurementHelper.GlobalOperationFinished();
				}
			}
		}

		protected override void disposeResource()
		{
			if (buildSession != null)
			{
				this.measurementHelper.GlobalOperationStarted();
				try
				{
					buildSession.TryDispose();
				}
				finally
				{
					this.measurementHelper.GlobalOperationFinished();
				}
			}

			// The result is published during disposal, so it is available also when the import
			// failed or was cancelled.
			this.Result = this.importResult;
			var registry = MSDependencyContainer.Instance.ServiceProvider.GetService<IPerformanceCounterManager>();
			if (registry != null)
				registry.OnBatchSegmentConfirmed(this.measurementHelper.GetOperationTimes((byte)BatchOperationMeasurementHelper.MeasureComponent.ImportTM));
			if (registry != null)
				registry.OnBatchSegmentConfirmedWrapperLevel(this.measurementHelper.GetOperationTimes((byte)BatchOperationMeasurementHelper.MeasureComponent.TM));
		}

		// -----------------------------------------------------------------
		#region IWorkUnitJob Members

		/// <summary>
		/// To prolong the resource's lifetime.
		/// </summary>
		public override void UpdateResourceLastUsedTime()
		{
			if (null != this.buildSession) ((ILifecycleManaged)this.buildSession).Touch();
		}

		bool IWorkUnitJob.LogExceptionToJobInfo
		{
			get => base.LogExceptionToJobInfo;
			set => base.LogExceptionToJobInfo = value;
		}
		#endregion
	}

	[Serializable()]
	[JobResultType]
	public class TMImportResult
	{
		public int EntriesImported;

		public int TMNewEntries;
		[System.Runtime.Serialization.OptionalField]
		public int TMExistingChanged;
		[System.Runtime.Serialization.OptionalField]
		public int TMExistingKept;

		public int SkippedUndefinedCustomFieldOrVal;
		public int SkippedBadCustomValue;

		public int FailedTMError;

		public System.Collections.Generic.List<TMImportLogProblem> ErrorsWarnings = new System.Collections.Generic.List<TMImportLogProblem>();

		[System.Runtime.Serialization.OptionalField]
		public int time1;
		[System.Runtime.Serialization.OptionalField]
		public int entries1;
		[System.Runtime.Serialization.OptionalField]
		public int time2;
		[System.Runtime.Serialization.OptionalField]
		public int entries2;

		public void Merge(TMImportResult resultToMerge)
		{
			if (resultToMerge == null)
				throw new ArgumentNullException("resultToMerge");

			if (this.ErrorsWarnings == null)
				this.ErrorsWarnings = resultToMerge.ErrorsWarnings;
			else
			{
				this.ErrorsWarnings.AddRange(resultToMerge.ErrorsWarnings);
				// After merging, problems are ordered by source line, so results from several
				// parts read as one sequence.
				this.ErrorsWarnings.Sort((x, y) => x.LineNumber.CompareTo(y.LineNumber));
			}

			this.time1 += resultToMerge.time1;
			this.time2 += resultToMerge.time2;
			this.entries1 += resultToMerge.entries1;
			this.entries2 += resultToMerge.entries2;

			this.EntriesImported += resultToMerge.EntriesImported;

			// Failures of every kind end up in this one counter when merged.
			this.FailedTMError += resultToMerge.FailedTMError; // this is FailedErrors - can't distiguish from the others in the ported gui - possible bug opportunity
			this.SkippedBadCustomValue += resultToMerge.SkippedBadCustomValue;
			this.SkippedUndefinedCustomFieldOrVal += resultToMerge.SkippedUndefinedCustomFieldOrVal;

			this.TMExistingChanged += resultToMerge.TMExistingChanged;
			this.TMExistingKept += resultToMerge.TMExistingKept;
			this.TMNewEntries += resultToMerge.TMNewEntries;
		}
	}

	/// <summary>
	/// One instance of that class is required to import TM entries using a build session.
	/// </summary>
	public class ImportWithBuildSession: ITMImportSession
	{
		private IBuildSession buildSession;
		private TMImportResult importResult;
		private JobInfo jobInfo;

		/// <summary>
		/// .ctor
		/// </summary>
		/// <param name="buildSession">The build session used for import.</param>
		/// <param name="importResult">The importResult that will be changed according to what happened during 
		/// import. Good example is EntriesImported variable.</param>
		/// <param name="jobInfo">The jobInfo that let us see the progress status of a job in the status dialog.
		/// </param>
		public ImportWithBuildSession(IBuildSession buildSession, TMImportResult importResult, JobInfo jobInfo)
		{
			this.buildSession = buildSession;
			this.importResult = importResult;
			this.jobInfo = jobInfo;
		}

		public void AddEntry(TMEntry entry, TMStorageBehavior storageBehavior)
		{
			if (this.buildSession == null)
				throw new InvalidOperationException();
			
			var isr = this.buildSession.AddEntry(entry, storageBehavior);
			this.importResult.EntriesImported++;
			switch (isr.StorageChange)
			{
				case TMStorageChanges.NewEntryAdded:
					this.importResult.TMNewEntries++;
					break;
				case TMStorageChanges.ExistingEntryChanged:
					this.importResult.TMExistingChanged++;
					break;
				case TMStorageChanges.ExistingEntryKept:
					this.importResult.TMExistingKept++;
					break;
				default:
					// nothing changed is a programming error - should never encounter that
					// NotUsed can only occur if we pass in a NullImportTMStorageBehavior, which we don't - bug if we do
					Veri.Fy(false, string.Format("Invalid importResult: {0}", isr.StorageChange.ToString()));
					break;
			}
		}

		public void OnImportFinished()
		{
			this.jobInfo.CurrentProgress = 0;
			// The commit is reported as a single step going from 0 to 1.
			this.jobInfo.MaxProgress = 1;
			this.jobInfo.StatusNewPhase(RentaZoResourceManager.Instance.GetString("TM.Import.Commit"));
			this.jobInfo.LogInfo(CommonProgressTexts.TaskStarted);
			this.buildSession.Commit();
			this.jobInfo.CurrentProgress = 1;
			this.jobInfo.CurrentGlobalProgress++;
			this.jobInfo.LogInfo(CommonProgressTexts.ConfirmedZero);
		}
		
		public void Dispose()
		{
			this.buildSession.TryDispose();
			this.buildSession = null;
		}
	}

	/// <summary>
	/// One instance of that class is required to import TM entries using a maintenance session.
	/// </summary>
	public class ImportWithMaintenanceSession: ITMImportSession
	{
		private System.Threading.ManualResetEvent stopProgressUpdate;
		private System.Threading.ManualResetEvent disposeAllowed;

		private IMaintenanceSession maintenanceSession;
		private TMImportResult importResult;
		private TMGlobalInfo tmInfo;
		private JobInfo jobInfo;

		/// <summary>
		/// .ctor
		/// </summary>
		/// <param name="maintenanceSession">The maintenance session used for import.</param>
		/// <param name="importResult">The importResult that will be changed according to what happened during 
		/// import. Good example is EntriesImported variable.</param>
		/// <param name="jobInfo">The jobInfo that let us see the progress status of a job in the status dialog.</param>
		/// <param name="tmInfo">TM global info.</param>
		public ImportWithMaintenanceSession(IMaintenanceSession maintenanceSession, TMImportResult importResult, JobInfo jobInfo, TMGlobalInfo tmInfo)
		{
			this.maintenanceSession = maintenanceSession;
			this.importResult = importResult;
			this.jobInfo = jobInfo;
			// Starts signalled so Dispose does not block when OnImportFinished never started the
			// progress thread.
			this.disposeAllowed = new System.Threading.ManualResetEvent(true);
			this.tmInfo = tmInfo;
		}
		
		public void AddEntry(TMEntry entry, TMStorageBehavior storageBehavior)
		{
			if (this.maintenanceSession == null)
				throw new InvalidOperationException();
			
			this.maintenanceSession.AddImportedEntry(entry, storageBehavior);
			this.importResult.EntriesImported++;
		}

		public void OnImportFinished()
		{
			try
			{
				// Created before the cancel check so the finally block always has an event to set.
				this.stopProgressUpdate = new System.Threading.ManualResetEvent(false);
				if (this.jobInfo.IsCancelled)
					return;

				this.jobInfo.CurrentProgress = 0;
				this.jobInfo.MaxProgress = 1000;
				this.jobInfo.StatusNewPhase(RentaZoResourceManager.Instance.GetString("TM.Import.Commit"));
				this.jobInfo.LogInfo(CommonProgressTexts.TaskStarted);

				System.Threading.Thread t = new System.Threading.Thread(new System.Threading.ParameterizedThreadStart(updateProgressInBackgroud));
				// Reset before the thread starts; Dispose then waits until the thread exits,
				// because the thread still uses the maintenance session.
				this.disposeAllowed.Reset();
				t.Start();

				TMImportStats stats = new TMImportStats();
				this.maintenanceSession.MergeTMXEntries(stats);
				// These counts are assigned, not added, since the merge reports totals for the
				// whole import.
				this.importResult.TMNewEntries = stats.TMNewEntries;
				this.importResult.TMExistingChanged = stats.TMExistingChanged;
				this.importResult.TMExistingKept = stats.TMExistingKept;

				this.importResult.time1 = stats.time1;
				this.importResult.entries1 = stats.entries1;
				this.importResult.time2 = stats.time2;
				this.importResult.entries2 = stats.entries2;

				if (stats.Result == TMImportStats.eResult.Success)
				{
					this.jobInfo.CurrentGlobalProgress++;
					this.jobInfo.LogInfo(CommonProgressTexts.ConfirmedZero);
				}
				else
				{
					// An unsuccessful merge is reported to the job as a cancellation.
					this.jobInfo.IsCancelled = true;
				}
			}
			finally
			{
				this.stopProgressUpdate.Set();
			}
		}
			
		public void Dispose()
		{
			this.disposeAllowed.WaitOne();

			this.maintenanceSession.TryDispose();
			this.maintenanceSession = null;
		}

		private void updateProgressInBackgroud(object obj)
		{
			try
			{
				bool cancelImport = false;
				while (true)
				{
					// Polls every 300 ms and exits as soon as the merge finishes.
					if (this.stopProgressUpdate.WaitOne(300))
						return;
				
					if (this.jobInfo.IsCancelled)
					{
						// The abort is requested only once, however long the cancelled state
						// lasts.
						if (!cancelImport)
						{
							this.maintenanceSession.AbortTMImport();
							cancelImport = true;
						}
					}
					else
					{
						{
							int iStep = 0, iStepCount = 0;
							this.maintenanceSession.ImportProgress(ref iStep, ref iStepCount);
							// The engine's step is shown against a fixed maximum of 1000;
							// iStepCount is read but not used.
							this.jobInfo.MaxProgress = 1000;
							this.jobInfo.CurrentProgress = iStep;
						}
					} // if
				} // while
			}
			finally
			{
				// Always releases Dispose, even if a progress call throws.
				this.disposeAllowed.Set();
			}
		}
	}

	[Serializable()]
	public class TMParserState
	{
	}
}
