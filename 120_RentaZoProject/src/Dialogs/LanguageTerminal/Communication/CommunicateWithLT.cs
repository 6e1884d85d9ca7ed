/*
 * Runs downloads and uploads against LT on thread-pool tasks and passes each finished task to a
 * callback on the caller's synchronization context. Every task shares one static
 * CancellationTokenSource: Cancel stops all pending tasks, and the next start creates a fresh
 * source. Errors inside a task do not reach the public methods' catch blocks. They surface in the
 * callback, which can call CompletionFuncNeedToReturn to skip canceled, faulted or
 * disposed-control cases.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using RentaZo.Common;
using RentaZo.Common.LanguageTerminal.Data;
using RentaZo.Controls.LanguageTerminal.Preferences;
using RentaZo.Controls.LanguageTerminal.ProxyWrappers;
using RentaZo.Project.ServerProject.Finances;
using Bridarix.Utils;

namespace RentaZo.Project.Dialogs.LanguageTerminal.Communication
{
    public static class CommunicateWithLT
    {
        /// <summary>
        /// Replaced only once it is null or cancelled.
        /// </summary>
        public static CancellationTokenSource ltCommCancellationTokenSource;

        /// <summary>
        /// Start a new task to download Language pairs, Clients and Subjects from LT.
        /// If the task was interrupted by NewProjectWindow reopening, the method does nothing.
        /// </summary>
        public static void StartUpdateMetadataTask(Action<Task<UpdateFromLtResult>> completedFunction)
        {
            try
            {
                startAsyncTask(ct =>
                {
                    var ltLanguagePairs = UserServiceWrapper.DownloadLanguagePairs();
                    // Checked between downloads so a cancel skips the remaining requests; after
                    // the last download, the check in updateAsync applies.
                    ct.ThrowIfCancellationRequested();

                    var ltClients = UserServiceWrapper.DownloadClients();
                    ct.ThrowIfCancellationRequested();

                    var ltSubjects = UserServiceWrapper.DownloadSubjects();

                    return new UpdateFromLtResult(ltLanguagePairs, ltClients, ltSubjects);

                }, completedFunction);
            }
            catch (Exception ex)
            {
                // Catches only errors raised while starting the task, such as
                // TaskScheduler.FromCurrentSynchronizationContext throwing when the calling thread
                // has no synchronization context.
                Log.WriteWarning("Failed to download the list of language pairs, clients and subjects from LT. " + ex?.ToString());
            }
        }

        public class UpdateFromLtResult
        {
            public readonly List<LTLanguagePair> LanguagePairs;
            public readonly List<LTClient> Clients;
            public readonly List<LTSubject> Subjects;

            public UpdateFromLtResult(List<LTLanguagePair> languagePairs, List<LTClient> clients, List<LTSubject> subjects)
            {
                LanguagePairs = languagePairs;
                Clients = clients;
                Subjects = subjects;
            }
        }

        /// <summary>
        /// Start a new task to download Pricing Strategy from LT.
        /// If the task was interrupted by NewProjectWindow reopening, the method does nothing.
        /// </summary>
        public static void StartUpdatePricingStrategiesTask(Action<Task<List<LTPricingStrategy>>> completedFunction)
        {
            try
            {
                startAsyncTask(ct => UserServiceWrapper.DownloadPricingStrategies(), completedFunction);
            }
            catch (Exception ex)
            {
                Log.WriteWarning("Failed to download the list of pricing strategies from LT. " + ex?.ToString());
            }
        }

        public static void StartUpdateCurrenciesTask(Action<Task<List<LTCurrency>>> completedFunction, string serverUrl = null)
        {
            try
            {
                if (Defines.IsMyComputerUrl(serverUrl))
                {
                    startAsyncTask(ct => LanguageTerminalPreferencesHelper.UpdateCurrencies(), completedFunction);
                }
                else
                {
                    // .Result blocks the worker thread until the download finishes; a failure
                    // arrives wrapped in an AggregateException inside the faulted task.
                    startAsyncTask(ct => CurrencyDownloader.Instance.DownloadCurrenciesAsync(serverUrl).Result, completedFunction);
                }
            }
            catch (Exception ex)
            {
                Log.WriteWarning($"Failed to download the currencies from {serverUrl ?? "LT"}. " + ex?.ToString());
            }
        }

        public static void StartUploadLanguagePairTask(Action<Task<LTLanguagePair>> completedFunction, LTLanguagePair languagePair)
        {
            try
            {
                startAsyncTask(ct =>
                {
                    UserServiceWrapper.UploadLanguagePair(languagePair);
                    // The same pair object is returned so the callback can tell which pair was
                    // uploaded.
                    return languagePair;
                }, completedFunction);
            }
            catch (Exception ex)
            {
                Log.WriteWarning("Failed to upload new language pair to LT. " + ex?.ToString());
            }
        }

        private static void startAsyncTask<T>(Func<CancellationToken, T> asyncAction, Action<Task<T>> completedFunction)
        {
            // Reusing a live source lets one Cancel stop every task started since the last
            // cancellation.
            if (ltCommCancellationTokenSource == null || ltCommCancellationTokenSource.IsCancellationRequested)
            {
                ltCommCancellationTokenSource = new CancellationTokenSource();
            }

            // The continuation runs on the scheduler of the calling thread, so callbacks started
            // from UI code can touch controls; it runs whether the task succeeded, faulted or was
            // canceled.
            updateAsync(ltCommCancellationTokenSource.Token, asyncAction)
                .ContinueWith(completedFunction, TaskScheduler.FromCurrentSynchronizationContext());
        }

        private static Task<T> updateAsync<T>(CancellationToken ct, Func<CancellationToken, T> ltAction)
        {
            return Task.Run(() =>
            {
                // Checking both before and after the action means a cancel that arrives during a
                // download still ends the task as canceled, and its result is discarded.
                ct.ThrowIfCancellationRequested();

                var result = ltAction(ct);

                ct.ThrowIfCancellationRequested();
                return result;

            }, ct);
        }

        /// <summary>
        /// Returns true if the caller method do not need to perform anything more
        /// as the current task has completed. Possible completion causes: if the task is cancelled,
        /// if the target control is disposed/disposing or if the task has faulted.
        /// </summary>
        /// <returns>true if the task's result is invalid</returns>
        public static bool CompletionFuncNeedToReturn(Task task, Control control)
        {
            // Cancellation is checked first so a canceled task is not logged as an error.
            if (task.IsCanceled)
            {
                return true;
            }

            if (task.IsFaulted)
            {
                Log.WriteError("Could not communicate with LT: " + task.Exception?.ToString());
                return true;
            }

            // A null control skips the disposal check.
            if (control != null)
            {
                if (control.IsDisposed || control.Disposing)
                {
                    return true;
                }
            }

            return false;
        }

        public static void Cancel()
        {
            ltCommCancellationTokenSource?.Cancel();
        }
    }
}
