/*
 * Implements IProgressContext with every logging and status method doing nothing and IsCancelled
 * fixed at false. The progress counters and summary are plain auto-properties: values written to
 * them are stored and can be read back but are reported nowhere. It can be passed wherever a
 * progress context is required but no messages may appear.
 */
using System;
using RentaZo.Common;
using RentaZo.Common.Job;
using CommonProgressTexts = RentaZo.Common.Job.CommonProgressTexts;

namespace RentaZo.DocConverterFramework.Sdk
{
    /// <summary>
    /// This Object can be used if interface does not allow no-progress
    /// but you are not allowed to log any messages to a progress dialog
    /// </summary>
    public class EmptyProgressContext : IProgressContext
    {
        public int CurrentGlobalProgress { get; set; }

        public int CurrentProgress { get; set; }

        /// <summary>
        /// Work that polls this context is never stopped by cancellation.
        /// </summary>
        public bool IsCancelled
        {
            get { return false; }
        }

        public int MaxGlobalProgress { get; set; }

        public int MaxProgress { get; set; }

        public string ProgressSummary { get; set; }

        /// <summary>
        /// Discarded, like every other log and status call in this class.
        /// </summary>
        public void LogError(string text)
        {
            return;
        }

        public void LogInfo(string text)
        {
            return;
        }

        public void LogInfoLocalized(ExceptionMessageSources messageSource, string stringID, params object[] args)
        {
            return;
        }

        public void LogWarning(string text)
        {
            return;
        }

        public void LogWarningLocalized(ExceptionMessageSources messageSource, string stringID, params object[] args)
        {
            return;
        }

        public void StatusNewPhase(string text)
        {
            return;
        }

        public void StatusNewPhase(CommonProgressTexts t)
        {
            return;
        }
    }
}
