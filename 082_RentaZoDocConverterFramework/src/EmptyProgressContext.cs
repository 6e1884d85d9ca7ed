/*
 * Provides a progress context that stores progress counters and the summary but discards every log
 * and status call and never reports cancellation, for callers that require a context but want no
 * feedback.
 */
using RentaZo.Common;
using RentaZo.Common.Job;
using CommonProgressTexts = RentaZo.Common.Job.CommonProgressTexts;
using Bridarix.Utils;

namespace RentaZo.DocConverterFramework
{
    public class EmptyProgressContext : IProgressContext
    {
        #region IProgressContext Members

        public int CurrentGlobalProgress
        {
            get;
            set;
        }

        public int CurrentProgress
        {
            get;
            set;
        }

        /// <summary>
        /// Always false, so work that polls this for cancellation runs to completion.
        /// </summary>
        public bool IsCancelled
        {
            get { return false; }
        }

        public int MaxGlobalProgress
        {
            get;
            set;
        }

        public int MaxProgress
        {
            get;
            set;
        }

        public string ProgressSummary
        {
            get;
            set;
        }

        /// <summary>
        /// This and the other log and status methods do nothing, so any message passed in is lost.
        /// </summary>
        public void LogError(string text)
        {
        }

        public void LogInfo(string text)
        {
        }

        public void LogInfoLocalized(ExceptionMessageSources messageSource, string stringID, params object[] args)
        {
        }

        public void LogWarning(string text)
        {
        }

        public void LogWarningLocalized(ExceptionMessageSources messageSource, string stringID, params object[] args)
        {
        }

        public void StatusNewPhase(string text)
        {
        }

        public void StatusNewPhase(CommonProgressTexts t)
        {
        }

        #endregion
    }
}
