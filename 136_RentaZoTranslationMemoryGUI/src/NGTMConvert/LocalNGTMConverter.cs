/*
 * Converts a local TM from the old engine into an NGTM TM by building the new TM in a temporary
 * directory and then swapping it into the original location. DoJob checks the engine type, the
 * path length and the free disk space, starts convertTM on a worker thread, and polls the engine's
 * progress every 500 ms into JobInfo. The worker and the polling loop share the progress,
 * globalProgress, completed and exception fields, and the worker sets either completed or
 * exception. On success swapTMs archives the old TM and gives the new one its name, and the
 * finally block always runs cleanUp and sends a telemetry event with the outcome and the elapsed
 * time.
 */
using System;
using System.IO;
using System.Linq;
using System.Diagnostics;
using System.Threading;
using Bridarix.Utils;
using Microsoft.Extensions.DependencyInjection;
using RentaZo.Common;
using RentaZo.Common.Application;
using RentaZo.Common.Job;
using RentaZo.Common.ResFx;
using RentaZo.Common.ResFx.Heavy;
using RentaZo.Common.Resources;
using RentaZo.Common.Telemetry.AppInsights;
using RentaZo.Controls;
using RentaZo.Controls.Job;
using RentaZo.TranslationMemory.Common;
using RentaZo.TranslationMemory.GUI.NGTMConverter;
using RentaZo.TranslationMemory.NGTMConvert;
using RentaZo.TranslationMemory.NGTMMigration;

namespace RentaZo.TranslationMemory.GUI.NGTMConvert
{
	public class LocalNGTMConverter : NGTMConverterBase<IGuiContextProgressForm>
	{
		/// <summary>
		/// Static, so every converter instance waits on the same mutex, and the rename steps of two
		/// conversions in one process never overlap.
		/// </summary>
		private static Mutex mtx = new Mutex();

		private Exception exception;
		private string progressID;
		private NGTMEngine ngtmEngine;
		private OldTMEngine oldTMEngine;
		/// <summary>
		/// A clone of the source TM's info with a random name and a directory under the NGTM temp
		/// directory, and the target that convertTM builds.
		/// </summary>
		private TMGlobalInfo tmpInfo;
		private int progress;
		private int globalProgress;
		private bool completed;

		public LocalNGTMConverter(TMGlobalInfo info)
			: base(info)
		{
			ngtmEngine = TMEngineCollection.GetTMEngine(TMEngineType.NGTM) as NGTMEngine;
			oldTMEngine = TMEngineCollection.GetTMEngine(TMEngineType.OldEngine) as OldTMEngine;
			progressID = Guid.NewGuid().ToString();
			tmpInfo = info.Clone();
			// The first 13 characters of a GUID's default string form are 8 hex digits, a hyphen
			// and 4 hex digits.
			tmpInfo.Name = Guid.NewGuid().ToString().Substring(0, 13);
			tmpInfo.Directory = Path.Combine(NGTMEngine.TempDirectory, tmpInfo.Name);
		}

		protected override void onGUIContextAttached()
		{
			// The form is made hideable before the base handler runs.
			GuiContext.MakeProgressFormHideable();

			base.onGUIContextAttached();
		}

		public override void DoJob()
		{
			var telemetryEvent = new TMLocalConversionEvent()
			{
				IsSuccess = true
			};
			var stopwatch = Stopwatch.StartNew();
			try
			{
				var sMessage = RentaZoResourceManager.Instance.GetString("JobManagement.JobDescription.NGTMConverter");
				sMessage = String.Format(sMessage, info.Name);
				JobInfo.StatusNewPhase(sMessage);
				JobInfo.LogInfo(CommonProgressTexts.MigrationStarted);
				// Three phases of 10000 each (create, open, import) make up the 30000 global
				// maximum, and convertTM adds MaxProgress to globalProgress after each finished
				// phase.
				JobInfo.MaxProgress = 10000;
				JobInfo.MaxGlobalProgress = 30000;

				if (info.TMEngineType != TMEngineType.OldEngine) throw new NGTMConverterInvalidEngineTypeException();
				if (!ResourceDirectoryNameLimit.PathFits(info.Directory, HeavyResourceTypes.NGTM)) throw new NGTMConverterNameTooLongException(info.Name);

				// Only the top-level files are summed, with a 10% margin, so a 1000 MB TM needs
				// more than 1100 MB free on both the temp drive and the TM's own drive.
				var tmSize = (long)(new DirectoryInfo(info.Directory).EnumerateFiles().Sum(file => file.Length) * 1.1);
				var tempDrive = new DriveInfo(new DirectoryInfo(NGTMEngine.TempDirectory).Root.FullName);
				var tmDrive = new DriveInfo(new DirectoryInfo(info.Directory).Root.FullName);
				// The first two characters of a root drive name are the drive letter and colon,
				// such as "C:".
				if (tmSize >= tempDrive.AvailableFreeSpace) throw new NGTMConverterNotEnoughSpaceException(tempDrive.Name.Substring(0, 2));
				if (tmSize >= tmDrive.AvailableFreeSpace) throw new NGTMConverterNotEnoughSpaceException(tmDrive.Name.Substring(0, 2));

				var thread = new Thread(convertTM);
				thread.Start();

				do
				{
					// A negative value from the engine is clamped to 0, and the global bar is the
					// finished phases plus the current phase, such as 10000 + 4200 during the open
					// phase.
					progress = Math.Max(0, ngtmEngine.GetProgress(progressID));
					JobInfo.CurrentProgress = progress;
					JobInfo.CurrentGlobalProgress = globalProgress + progress;
					Thread.Sleep(500);
					// Cancelling waits for the worker thread to finish before returning; the finally
					// still runs cleanUp and sends telemetry.
					if (JobInfo.IsCancelled) { thread.Join(); return; }
				}
				while ((globalProgress < JobInfo.MaxGlobalProgress) && !completed && exception == null);

				// Joining makes sure the worker has finished and its writes to exception and
				// completed are visible before they are read.
				thread.Join();

				// A failure on the worker thread is rethrown here so the catch blocks below handle
				// it like one on the job thread.
				if (exception != null) throw exception;

				if (completed)
				{
					swapTMs();

					JobInfo.LogInfo(CommonProgressTexts.MigrationFinished);
					JobInfo.LogInfo(string.Format(
						RentaZoResourceManager.Instance.GetTrickyString("TaskTracker.NGTMConverted")));
				}
			}
			catch (NGTMConverterException e)
			{
				// Converter exceptions keep their own message, and all other exceptions get a
				// generic localized message with the original as the inner exception.
				telemetryEvent.IsSuccess = false;
				JobInfo.LogInfo(CommonProgressTexts.MigrationFailed);
				LogExceptionToJobInfo = true;
				throw new RentazoAppException(e.Message);
			}
			catch (Exception ex)
			{
				telemetryEvent.IsSuccess = false;
				JobInfo.LogInfo(CommonProgressTexts.MigrationFailed);
				LogExceptionToJobInfo = true;
				var message = RentaZoResourceManager.Instance.GetString("TranslationMemory.NGTMConverter");

				throw new RentazoAppException(message, ex);
			}
			finally
			{
				cleanUp();

				telemetryEvent.ElapsedMilliseconds = stopwatch.Elapsed.TotalMilliseconds;
				MSDependencyContainer.Instance.ServiceProvider
					.GetService<IRentazoTelemetryLogger>()?.TrackEvent(telemetryEvent);
			}
		}

		private void convertTM()
		{
			try
			{
				// Each phase resets progress to 0 before it starts, so the bar restarts for every
				// phase.
				progress = 0;
				ngtmEngine.CreateWithGuid(new TMCreateInfo(tmpInfo), tmpInfo.Guid, TMITagStrictness.Thorough, false);
				globalProgress += JobInfo.MaxProgress;

				progress = 0;
				ngtmEngine.Open(tmpInfo.Directory, false);
				globalProgress += JobInfo.MaxProgress;

				progress = 0;
				// The import reports its progress under progressID, which is the key the polling
				// loop in DoJob reads.
				ngtmEngine.LegacyImport(tmpInfo.Name, Path.Combine(info.Directory, "Entries.mtx"), progressID);
				completed = true;
			}
			catch (NGTM.Exceptions.ReadOnlyTMException)
			{
				// A read-only error from the engine becomes a converter exception that carries the
				// TM's name.
				exception = new NGTMConverterReadOnlyTMException(info.Name);
			}
			catch (Exception ex)
			{
				exception = ex;
			}
		}

		private void cleanUp()
		{
			if (Directory.Exists(tmpInfo.Directory))
			{
				try
				{
					// If the engine's delete throws TMDeleteFailedException, the temp directory is
					// removed recursively from the file system.
					ngtmEngine.Delete(tmpInfo.Guid, tmpInfo.Directory, true, false);
				}
				catch(NGTM.Exceptions.TMDeleteFailedException)
				{
					Directory.Delete(tmpInfo.Directory, true);
				}
			}
		}

		/// <summary>
		/// Renames [this.Info.Directory] to the archived version of its name.
		/// Renames the [tmpInfo] to [this.Info.Directory].
		/// Moves old TM to archive folder.
		/// Updates metadata.
		/// Newly arisen TM should have the original name.
		/// Old TM should be accessible through its GUID.
		/// </summary>
		private void swapTMs()
		{
			try
			{
				// WaitOne is inside the try, and the finally releases the mutex on every path.
				mtx.WaitOne();

				// The old TM is renamed to its archived name first, which frees the original
				// folder name for the new TM on the next steps.
				var archivedOldTmName = TMArchivedPostfix.GetArchivedName(
					Path.GetDirectoryName(info.Directory), Path.GetFileName(info.Directory));
				oldTMEngine.Rename(info.Name, info.Guid, info.Directory, archivedOldTmName, null);

				var oldTMName = Path.GetFileName(info.Directory);
				ngtmEngine.Rename(tmpInfo.Name, tmpInfo.Guid, tmpInfo.Directory, oldTMName, info.Directory);

				// The source info is switched to NGTM and takes the folder name, then it is
				// written as the metadata of the TM that now sits at the original directory.
				info.UpgradeToNgtm();
				info.Name = oldTMName;

				ngtmEngine.UpdateInfo(info.Directory, new TMUpdateInfo(info));
			}
			catch (Exception e)
			{
				throw e;
			}
			finally
			{
				mtx.ReleaseMutex();
			}
		}
	}
}
