/*
 * Holds one shared PowerPoint application and the last presentation opened through it in static
 * fields, and tears both down together. EnsureApp must run first: it takes an application from the
 * pool, records whether the pool reported starting it, and turns on on-demand feature install.
 * OpenPresentation opens a file and remembers the result. CloseApp closes that presentation, runs
 * a full garbage collection, then releases the application, quitting it only if it was started
 * here and has no presentations left. Cleanup steps catch and ignore exceptions so one failing
 * step does not block the next.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading;
using Bridarix.Utils;

namespace RentaZo.DocConverters.PowerPointInteropWrappers
{
    public static class PowerPointComAppHolder
    {
        private static ApplicationClassWrapper app = null;
        private static readonly object appLock = new object();

        public static ApplicationClassWrapper App { get { return app; } }

        /// <summary>
        /// Exposed for callers; no method in this class takes this lock itself.
        /// </summary>
        public static object AppLock { get { return appLock; } }


        /// <summary>
        /// True only when the pool reported through its out parameter that it started the
        /// application; this decides whether ReleaseApp may call Quit.
        /// </summary>
        private static bool appStartedByUs = false;
        private static PresentationWrapper presentationOpenedByUs = null;

        /// <summary>
        /// These are the HRESULTs that TryGetOpenPresentationCount treats as worth retrying.
        /// </summary>
        private const int RPC_E_CALL_REJECTED = unchecked((int)0x80010001);
        private const int RPC_E_CALL_CANCELLED = unchecked((int)0x80010002);
        private const int RPC_E_SERVERCALL_RETRYLATER = unchecked((int)0x8001010A);

        public static ApplicationClassWrapper EnsureApp()
        {
            // Only the first call, or the first after CloseApp, asks the pool; later calls return
            // the cached wrapper without checking it.
            if (app == null)
            {
                app = (ApplicationClassWrapper)PowerPointApplicationPool.Instance.GetOfficeApplicationClass(out appStartedByUs);
                // Set on every newly obtained application, whether or not the pool started it.
                app.FeatureInstall = MsoFeatureInstallWrapper.msoFeatureInstallOnDemand;
            }
            return app;
        }

        public static PresentationWrapper OpenPresentation(
            string fileName, MsoTriStateWrapper readOnly, MsoTriStateWrapper untitled, MsoTriStateWrapper withWindow)
        {
            // Uses App, not EnsureApp, so EnsureApp must have run already; with app null this line
            // throws NullReferenceException.
            PresentationsWrapper presentations = App.Presentations;
            try
            {
                // Remembered so CloseApp can close it; only the most recently opened presentation
                // is kept.
                presentationOpenedByUs = presentations.Open(fileName, readOnly, untitled, withWindow);
                return presentationOpenedByUs;
            }
            finally
            {
                // The collection wrapper is released whether Open succeeded or threw, and a
                // release failure never replaces the Open result or its exception.
                try
                {
                    presentations.ReleaseComObject();
                }
                catch
                {
                    // we won't check problems during cleanup
                }
            }
        }

        public static void CloseApp()
        {
            // There is nothing to do before EnsureApp or after an earlier CloseApp.
            if (app == null) { return; }
            try
            {
                ClosePresentation(presentationOpenedByUs);
                // Collecting and waiting for finalizers lets unreferenced runtime callable
                // wrappers, such as those held by discarded wrapper objects, release their COM
                // references before the application itself is released.
                GC.Collect();
                GC.WaitForPendingFinalizers();
                ReleaseApp(app, appStartedByUs);
            }
            finally
            {
                // Reset even if a step above throws, so the next EnsureApp obtains a fresh
                // application.
                presentationOpenedByUs = null;
                app = null;
                appStartedByUs = false;
            }
        }

        public static void ReleaseApp(ApplicationClassWrapper application, bool startedByUs)
        {
            if (application == null) { return; }
            try
            {
                // An application the pool did not report as started here is only released, never
                // quit.
                if (startedByUs)
                {
                    int numberOfPresentationsInApp;
                    // Quit needs both a readable count and a count of zero; if the count can't be
                    // read, the application is left running. For example, an application started
                    // here with one presentation still open gives a count of 1, so only its COM
                    // reference is released.
                    if (
                        TryGetOpenPresentationCount(application, out numberOfPresentationsInApp)
                        && numberOfPresentationsInApp == 0)
                    {
                        application.Quit();
                    }
                }
            }
            catch
            {
                // we won't check problems during cleanup
            }
            finally
            {
                try
                {
                    // Runs whether Quit ran, was skipped or threw.
                    application.ReleaseComObject();
                }
                catch
                {
                    // we won't check problems during cleanup
                }
            }
        }

        private static bool IsRetryableComError(COMException ex)
        {
            return ex.HResult == RPC_E_CALL_REJECTED
                || ex.HResult == RPC_E_CALL_CANCELLED
                || ex.HResult == RPC_E_SERVERCALL_RETRYLATER;
        }

        /// <summary>
        /// Reads application.Presentations.Count with up to five attempts. A false result means the
        /// collection or the count could not be read, and count is then 0.
        /// </summary>
        private static bool TryGetOpenPresentationCount(ApplicationClassWrapper application, out int count)
        {
            count = 0;
            PresentationsWrapper presentations;
            try
            {
                presentations = application.Presentations;
            }
            catch
            {
                return false;
            }

            try
            {
                // Attempts 1 to 4 that fail with a retryable code sleep 200 ms and try again, for
                // at most 800 ms of waiting. On the fifth attempt the filter fails because i is 5,
                // so the general catch returns false. Any other exception returns false at once.
                for (int i = 1; i <= 5; i++)
                {
                    try
                    {
                        count = presentations.Count;
                        return true;
                    }
                    catch (COMException ex) when (IsRetryableComError(ex) && i < 5)
                    {
                        Thread.Sleep(200);
                    }
                    catch
                    {
                        return false;
                    }
                }
            }
            finally
            {
                try
                {
                    // Released after every outcome of the loop, including its early returns.
                    presentations.ReleaseComObject();
                }
                catch
                {
                    // we won't check problems during cleanup
                }
            }

            // Not reached, since every iteration returns or retries and the fifth cannot retry,
            // but C# still requires a return after the loop.
            return false;
        }

        /// <summary>
        /// Closes and then releases one presentation, ignoring failures of either; the release runs
        /// even if Close throws.
        /// </summary>
        private static void ClosePresentation(PresentationWrapper presentation)
        {
            if (presentation == null) { return; }
            try
            {
                presentation.Close();
            }
            catch
            {
                // we won't check problems during cleanup
            }
            finally
            {
                try
                {
                    presentation.ReleaseComObject();
                }
                catch
                {
                    // we won't check problems during cleanup
                }
            }
        }
    }
}
