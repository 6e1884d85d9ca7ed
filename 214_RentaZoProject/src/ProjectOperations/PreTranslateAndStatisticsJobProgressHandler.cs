/*
 * Maps the events of a combined pre-translation and statistics job onto the two progress levels of
 * a JobInfo. The global counter advances once per phase or document, and the per-step counter is
 * reset at each of those boundaries. StartJob must run first so that the global maximum matches
 * the steps the enabled options will report. The other methods are callbacks that only adjust
 * these counters or log a phase message.
 */
using RentaZo.Common;
using RentaZo.Common.Job;

namespace RentaZo.Project.ProjectOperations
{

    public class PreTranslateAndStatisticsJobProgressHandler
    {
        private JobInfo JobInfo;
        private PreTranslateOptions pretransOptions;
        private bool isFragmentSearchEffective;
        private bool isStatisticsRunning;
        private int docCount;
        public PreTranslateAndStatisticsJobProgressHandler(JobInfo jobInfo,
            PreTranslateOptions pretransOptions,
            bool isFragmentSearchEffective,
            bool isStatisticsRunning,
            int docCount)
        {
            JobInfo = jobInfo;
            this.pretransOptions = pretransOptions;
            this.isFragmentSearchEffective = isFragmentSearchEffective;
            this.isStatisticsRunning = isStatisticsRunning;
            this.docCount = docCount;
        }

        public void StartJob()
        {
            JobInfo.MaxGlobalProgress = SetMaxGlobalProgressValue();
            JobInfo.CurrentGlobalProgress = 0;
        }

        /// <summary>
        /// Computes the global maximum without assigning it. Statistics add docCount + 1, the base
        /// pass adds docCount + 1, and fragment search and auto split-join each add docCount.
        /// Example: docCount 3 with statistics and fragments on and auto split-join off gives 4 + 4
        /// + 3 = 11.
        /// </summary>
        private int SetMaxGlobalProgressValue()
        {
            int progressValue = 0;

            if (isStatisticsRunning)
            {
                progressValue += docCount + 1;
            }

            progressValue += docCount;
            progressValue++;

            if (isFragmentSearchEffective)
            {
                progressValue += docCount;
            }

            if (pretransOptions.AutoSplitJoin)
            {
                progressValue += docCount;
            }

            return progressValue;
        }

        public void StartStatisticPhase()
        {
            JobInfo.CurrentGlobalProgress++;
            JobInfo.CurrentProgress = 0;
        }

        public void SettingUpPreTranslaionBatchFinished()
        {
            JobInfo.CurrentProgress++;
        }

        public void StartMTPreTranslationForBatches(PreTranslationInputData preTranslationInputData)
        {
            JobInfo.LogInfo(RentaZoResourceManager.Instance.GetString("Project.PreTranslation.MTPreTransPhase"));
            // Doubled because each batch unit reports twice, once through
            // StartedTranslationForBatchUnit and once through FinishedTranslationForBatchUnit.
            JobInfo.MaxProgress = preTranslationInputData.UnitNumber * 2;
            JobInfo.CurrentProgress = 0;
        }

        public void FinishMTPreTranslationForBatches()
        {
            JobInfo.CurrentGlobalProgress++;
            JobInfo.CurrentProgress = 0;
        }

        public void StartedTranslationForBatchUnit()
        {
            JobInfo.CurrentProgress++;
        }

        public void FinishedTranslationForBatchUnit()
        {
            JobInfo.CurrentProgress++;
        }

        /// <summary>
        /// The per-document maximum comes from the caller, and the row-level started callbacks
        /// below advance against it.
        /// </summary>
        public void DocumentStarted(int maxProgressValue)
        {
            JobInfo.MaxProgress = maxProgressValue;
            JobInfo.CurrentProgress = 0;
        }

        public void DocumentFinished()
        {
            JobInfo.CurrentGlobalProgress++;
            JobInfo.CurrentProgress = 0;
        }

        public void PreTranslationOfRowUsingAutoSplitJoinStarted()
        {
            JobInfo.CurrentProgress++;
        }
        public void PreTranslationOfRowUsingFragmentsStarted()
        {
            JobInfo.CurrentProgress++;
        }

        public void AutoSplitJoinPhaseStarted()
        {
            JobInfo.LogInfo(RentaZoResourceManager.Instance.GetString("Project.PreTranslation.AutoSplitJoinPhase"));
        }

        public void FragmentSearchStarted()
        {
            JobInfo.LogInfo(RentaZoResourceManager.Instance.GetString("Project.PreTranslation.FragmentPhase"));
        }
    }
}
