/*
 * Maps progress reported against this object's own MaxProgress onto a fixed band between
 * minPartialProgress and maxPartialProgress of a wrapped progress context, so a sub-step can count
 * from 0 to MaxProgress while the outer context moves only inside that band. Setting
 * CurrentProgress is the one place that writes progress to the wrapped context. Cancellation, the
 * summary, logging and phase calls pass straight through, while the global progress values are
 * kept only on this object.
 */
using System;
using RentaZo.Common;
using RentaZo.Common.Job;
using CommonProgressTexts = RentaZo.Common.Job.CommonProgressTexts;

namespace RentaZo.DocConverterFramework.Sdk
{
    /// <summary>
    /// This class let you to emulate a partial progress of a given process using
    /// an existing Progress Context.
    /// </summary>
    public class PartialProgressContext : IProgressContext
    {
        private IProgressContext fullContext;
        private int curentProgress = 0;
        private int minPartialProgress;
        private int maxPartialProgress;


        public PartialProgressContext(IProgressContext fullContext,
                                      int minPartialProgress, int maxPartialProgress)
        {
            if (fullContext == null)
            {
                throw new ArgumentNullException("fullContext");
            }

            // The band must satisfy 0 <= min <= max <= fullContext.MaxProgress, with the wrapped
            // context's MaxProgress read once here; later changes to it are not rechecked.
            if (minPartialProgress < 0 || minPartialProgress > maxPartialProgress ||
                minPartialProgress > fullContext.MaxProgress)
            {
                throw new ArgumentOutOfRangeException("minPartialProgress");
            }

            if (maxPartialProgress < minPartialProgress || maxPartialProgress > fullContext.MaxProgress)
            {
                throw new ArgumentOutOfRangeException("maxPartialProgress");
            }

            this.fullContext = fullContext;
            this.minPartialProgress = minPartialProgress;
            this.maxPartialProgress = maxPartialProgress;
        }

        #region IProgressContext Members

        /// <summary>
        /// Stored here only; not forwarded to the wrapped context.
        /// </summary>
        public int CurrentGlobalProgress{get; set;}

        public int CurrentProgress
        {
            get
            {
                return curentProgress;
            }
            set
            {
                curentProgress = value;
                // Example: band 20..60, MaxProgress 99, value 50 gives 20 + (int)(40 * 50 / 100) =
                // 40, and value 99 gives 59, since dividing by MaxProgress + 1 keeps the result
                // just below the band's top. While MaxProgress is still 0 the divisor is 1, so
                // each unit adds the full band width.
                fullContext.CurrentProgress = minPartialProgress + (int)(((double)(maxPartialProgress - minPartialProgress) * CurrentProgress) / (double)(1 + MaxProgress));
            }
        }

        public bool IsCancelled
        {
            get
            {
                return fullContext.IsCancelled;
            }
        }

        public int MaxGlobalProgress{get; set;}

        public int MaxProgress{get; set;}

        public string ProgressSummary
        {
            get
            {
                return fullContext.ProgressSummary;
            }
            set
            {
                fullContext.ProgressSummary = value;
            }
        }

        public void LogError(string text)
        {
            fullContext.LogError(text);
        }

        public void LogInfo(string text)
        {
            fullContext.LogInfo(text);
        }

        public void LogInfoLocalized(ExceptionMessageSources messageSource, string stringID, params object[] args)
        {
            fullContext.LogInfoLocalized(messageSource, stringID, args);
        }

        public void LogWarning(string text)
        {
            fullContext.LogWarning(text);
        }

        public void LogWarningLocalized(ExceptionMessageSources messageSource, string stringID, params object[] args)
        {
            fullContext.LogWarningLocalized(messageSource, stringID, args);
        }

        public void StatusNewPhase(string text)
        {
            fullContext.StatusNewPhase(text);
        }

        public void StatusNewPhase(CommonProgressTexts t)
        {
            fullContext.StatusNewPhase(t);
        }

        #endregion
    }
}
