/*
 * Downloads every Hunspell dictionary the file manager can list, and reports each file's progress
 * in the job's progress form. DoJob blocks on the manager's async list and download calls. The
 * manager's callbacks, wired in InitializeDictionaryFileManager, drive the phase texts and the
 * per-file and global progress, using the shared isFirstFile flag to tell the first download from
 * later ones. The download result is kept in Result and read back through GetJobResult.
 */
using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.Controls;
using RentaZo.Controls.Job;
using System;
using System.Collections.Generic;

namespace RentaZo.Networking.Client.WebSpelling
{
	internal class DownloadAllHunspellDictionariesJob : JobBaseWithExecutionContext<IGuiContextProgressForm>
    {
        private static readonly string localizationPrefix = $"{nameof(Networking)}.{nameof(Client)}.{nameof(WebSpelling)}.{nameof(DownloadAllHunspellDictionariesJob)}.";

        private bool isFirstFile = true;

        public DownloadAllHunspellDictionariesJob() => JobInfo.Description = RentaZoResourceManager.Instance.GetString(localizationPrefix + "JobInfoDescription");

        public override void DoJob()
        {
            JobInfo.LogInfo(CommonProgressTexts.Begin);
            var dictionaryFileManager = InitializeDictionaryFileManager();
            // Both async calls are waited on with GetAwaiter().GetResult(), so DoJob runs
            // synchronously and any exception reaches the caller as it is rather than wrapped.
            List<string> dictionaryFiles = dictionaryFileManager.ListAllDictionariesAsync().GetAwaiter().GetResult();
            JobInfo.MaxGlobalProgress = dictionaryFiles.Count + 1;
            Result = dictionaryFileManager.DownloadDictionariesAsync(dictionaryFiles).GetAwaiter().GetResult();
            JobInfo.LogInfo(CommonProgressTexts.Finished);
            JobInfo.CurrentGlobalProgress = JobInfo.MaxGlobalProgress;
        }

        /// <summary>
        /// Falls back to an empty dictionary when Result is null or holds another type, so callers
        /// never get null.
        /// </summary>
        public IReadOnlyDictionary<string, IReadOnlyList<string>> GetJobResult() => Result as IReadOnlyDictionary<string, IReadOnlyList<string>> ?? new Dictionary<string, IReadOnlyList<string>>();

        private HunspellDictionaryFileManager InitializeDictionaryFileManager() =>
            new HunspellDictionaryFileManager(serverSide: false)
            {
                DownloadStarted = OnDownloadStarted,
                DownloadStateChanged = OnDownloadStateChanged,
                DownloadFinished = OnDownloadFinished,
                ConnectionLost = OnConnectionLost,
                NoDictionaryFound = OnNoDictionaryFound,
            };

        private void OnDownloadStarted(string fileName)
        {
            // Global progress is raised only when a later file starts, so it counts files already
            // done. With 3 files it ends at 2 before the final jump to the maximum.
            if (!isFirstFile)
            {
                JobInfo.CurrentGlobalProgress++;
            }
            else
            {
                LogNewPhase("DownloadingFiles");
                isFirstFile = false;
            }

            LogInfo("DownloadingFile", new object[] { fileName });
            // Each file gets its own 0–100 bar, which OnDownloadStateChanged fills in percent.
            JobInfo.CurrentProgress = 0;
            JobInfo.MaxProgress = 100;
        }

        private void OnDownloadStateChanged(int percent) => JobInfo.CurrentProgress = percent;

        private void OnDownloadFinished()
        {
            LogNewPhase("CopyingFiles");
            // Resets the per-file bar for the copying phase that follows the downloads.
            JobInfo.CurrentProgress = 0;
        }

        private void OnConnectionLost() => LogError("ConnectionLost");

        private void OnNoDictionaryFound() => LogError("NoDictionaryFound");

        private void LogNewPhase(string key)
        {
            JobInfo.StatusNewPhaseLocalized(ExceptionMessageSources.Gui, localizationPrefix + key);
        }

        private void LogInfo(string key, object[] args)
        {
            JobInfo.LogInfoLocalized(ExceptionMessageSources.Gui, localizationPrefix + key, args);
        }

        private void LogError(string key)
        {
            JobInfo.LogErrorLocalized(ExceptionMessageSources.Gui, localizationPrefix + key, Array.Empty<object>());
        }
	}
}
