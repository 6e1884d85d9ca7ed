/*
 * Gates client startup on system-wide locks and mutexes, then claims a per-user single-instance
 * mutex that stays held until shutdown. Initialize checks a backup-restore lock, an auto-update
 * lock and the search tool's mutex, in that order, and returns a Result at the first blocker. Only
 * after those checks does it install the activator and CAL manager and take the single-instance
 * mutex. UnInitialize releases that mutex only if Initialize recorded owning it, closes it if it
 * was created, and disposes the activation handler if it was initialized.
 */
using System;
using System.Threading;
using System.Windows.Forms;

using Bridarix.Utils.Threading;

using RentaZo.Common.Activation;
using RentaZo.Common.Application;
using RentaZo.Common.Threading;
using RentaZo.Activator;
using RentaZo.Activator.Common;
using RentaZo.ActivatorGUI;

namespace RentaZo
{
    public static class ActivatorStartupController
    {
        private static NamedMutex singleInstanceMutex;
        /// <summary>
        /// Set only once the single-instance mutex is acquired; a second instance creates the mutex
        /// without owning it, so UnInitialize must not release it then.
        /// </summary>
        private static bool singleInstanceMutexHeld = false;

        public enum Result
        {
            Succesful,
            SecondInstanceForUser,
            AutoUpdateBlockingRentaZoStart,
            BackupRestoreIsInProgress,
            SearchToolIsRunning,
        }

        [STAThread]
        public static Result Initialize()
        {
            // block Activator starts if Backup&Restore is in progress
            if (NamedSystemLock.ExistsWithName(AppMutexNames.RentaZoBackupRestoreIsInProgress))
            {
                return Result.BackupRestoreIsInProgress;
            }

            // block Activator starts during auto-update
            if (NamedSystemLock.ExistsWithName(AppMutexNames.RentaZoClientNotAllowedToStart))
            {
                return Result.AutoUpdateBlockingRentaZoStart;
            }

            // block Activator starts while Search3 is running
            using (NamedMutex searchToolSingleInstanceMutex = MultiUserModeMutexHelper.CreateGlobalLocalMutexBasedOnMultiUserMode(AppMutexNames.RentaZoSearchToolSingleInstance))
            {
                // Starts true so that an AbandonedMutexException, which leaves the wait without a
                // return value, still counts as acquired and the finally releases it.
                bool gotIt = true;
                try
                {
                    // The 1 ms wait is a probe: acquiring it means the search tool isn't running,
                    // and the finally releases it at once rather than holding it.
                    if (!searchToolSingleInstanceMutex.WaitOne(1, true))
                    {
                        gotIt = false;
                        return Result.SearchToolIsRunning;
                    }
                }
                catch (AbandonedMutexException)
                {
                }
                finally
                {
                    if (gotIt)
                    {
                        searchToolSingleInstanceMutex.ReleaseMutex();
                    }
                }
            }



            ActivationHandler.Activator = new Activator.Activator(ProductGroups.Client);
            Controls.Application.ActivationChecker.SetCALManager(ClientCALManager.Instance);

            // Do activation after we check SearchToolSingleInstanceMutex. This way we avoid showing the Activation UI twice.

            // only allow 1 instance (within same Windows user)
            singleInstanceMutex = MultiUserModeMutexHelper.CreateGlobalLocalMutexBasedOnMultiUserMode(AppMutexNames.RentaZoClientSingleInstance);
            try
            {
                if (!singleInstanceMutex.WaitOne(1, true))
                {
                    return Result.SecondInstanceForUser;
                }
            }
            catch (AbandonedMutexException)
            {
            }
            // Reached on success or after the abandoned-mutex catch; the mutex then stays owned
            // until UnInitialize.
            singleInstanceMutexHeld = true;

            return Result.Succesful;
        }

        public static void UnInitialize()
        {
            if (singleInstanceMutexHeld)
            {
                singleInstanceMutex.ReleaseMutex();
            }
            // Closed whenever it was created, including the second-instance case where it was
            // never owned.
            if (singleInstanceMutex != null)
            {
                singleInstanceMutex.Close();
            }

            // Early returns from Initialize skip the activator setup, so disposal is guarded.
            if (ActivationHandler.IsInitialized)
                ActivationHandler.Dispose();
        }
    }
}
