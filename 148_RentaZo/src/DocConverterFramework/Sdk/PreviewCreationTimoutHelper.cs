using System;
using System.Threading;

namespace RentaZo.DocConverterFramework.Sdk
{
    /// <summary>
    /// This class use multithreading for pdf preview generation, because the standard framework timeout does not working for asposes methods.
    /// </summary>
    public static class PreviewCreationTimoutHelper
    {
        public static readonly TimeSpan DefaultTimeout = TimeSpan.FromMinutes(3);

        /// <summary>
        /// Creates preview from pdf or ppt 
        /// </summary>
        /// <param name="previewCreationAction">Method which is handle the pdf preview generation invoke</param>
        /// <param name="timeout">Create HTML preview generation timeout, default value is 3 minutes </param>
        /// <returns> True if the PDF generation goes well, else False</returns>
        public static bool CreatePreviewWithTimeout(Action previewCreationAction, TimeSpan? timeout = null)
        {
            // The action runs on a background thread, so a hung preview does not keep the process
            // alive.
            var aw = new ActionWrapper(previewCreationAction);

            var t = new Thread(() => aw.ExecuteAction()) { IsBackground = true };
            t.Start();

            // Join returns false when the timeout elapses, and the thread is then aborted and
            // false is returned. A null timeout means three minutes.
            if (t.Join(timeout ?? DefaultTimeout))
            {
                if (aw.ExceptionOccured)
                {
                    try
                    {
                        // The thread has already finished at this point, so Abort can throw
                        // ThreadStateException, which is ignored.
                        t.Abort();
                    }
                    catch (ThreadStateException)
                    {
                    }

                    // Only the message and stack trace are passed on, in a plain Exception. The
                    // original exception type is lost.
                    throw new Exception(aw.ExceptionMessage);
                }
                else
                {
                    return true;
                }
            }
            else
            {
                t.Abort();
                return false;
            }
        }

        /// <summary>
        /// Catches any exception on the worker thread and keeps its text for the waiting thread.
        /// The fields are volatile so that the joining thread reads the values that were written.
        /// </summary>
        private class ActionWrapper
        {
            private volatile bool exceptionOccured;
            private volatile string exceptionMessage = "";

            private Action wrappedAction;

            public string ExceptionMessage
            {
                get
                {
                    return exceptionMessage;
                }
            }

            public bool ExceptionOccured
            {
                get
                {
                    return exceptionOccured;
                }
            }

            public ActionWrapper(Action actionToWrap)
            {
                this.wrappedAction = actionToWrap;
            }

            public void ExecuteAction()
            {
                try
                {
                    // A null action counts as success.
                    if (wrappedAction != null)
                    {
                        wrappedAction.Invoke();
                    }
                    this.exceptionOccured = false;
                }
                catch (Exception ex)
                {
                    exceptionOccured = true;
                    exceptionMessage = ex.Message + Environment.NewLine + ex.StackTrace;
                }
            }
        }
    }
}
