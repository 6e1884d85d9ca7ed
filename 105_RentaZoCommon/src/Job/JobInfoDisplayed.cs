/*
 * Wraps a JobInfo and derives user-facing values from it: a progress percentage clamped to 0–100,
 * a description, a last status text and a coarse status. Replacing JobInfo raises InfoChanged;
 * changes made inside the wrapped object raise nothing here.
 */
using System;

namespace RentaZo.Common.Job {
    /// <summary>
    /// Displays the state of a job in more or less user accessible terms.
    /// </summary>
    internal class JobInfoDisplayed {

        public event SimpleDelegate InfoChanged;

        private JobInfo jobInfo;

        public JobInfoDisplayed(JobInfo jobInfo) {
            this.jobInfo = jobInfo;
        }

        public JobInfo JobInfo {
            get {
                return jobInfo;
            }
            set {
                jobInfo = value;
                onJobInfoChanged();
            }
        }
        public int Progress {
            get {
                int progress;
                // With no global phases and no progress reported it shows 100. With no phases it
                // uses the in-phase ratio, e.g. 50 of 200 gives 25. With non-gradual phases it
                // adds the in-phase share of one phase, e.g. phase 1 of 3 at 50 of 100 gives (1/3
                // + 0.5/3)·100 = 50. Otherwise it uses the phase ratio alone.
                if (jobInfo.MaxGlobalProgress == 0 && jobInfo.CurrentProgress == jobInfo.MaxGlobalProgress)
                    progress = 100;
                else
                    if (jobInfo.MaxGlobalProgress == 0)
                        progress = (int)(jobInfo.CurrentProgress / (double)Math.Max(1, jobInfo.MaxProgress) * 100);
                    else
                        if (jobInfo.HasNonGradualGlobalProgress)
                            progress = (int)((jobInfo.CurrentGlobalProgress / (double)Math.Max(1, jobInfo.MaxGlobalProgress) + ((jobInfo.CurrentProgress / (double)Math.Max(1, jobInfo.MaxProgress)) / jobInfo.MaxGlobalProgress)) * 100);
                        else
                            progress = (int)(jobInfo.CurrentGlobalProgress / (double)jobInfo.MaxGlobalProgress * 100);
                return Math.Min(100, Math.Max(0, progress));
            }
        }
        public string Description {
            get {
                if (!string.IsNullOrEmpty(jobInfo.Description))
                    return JobInfo.Description;

                // Falls back to the job id when no description is set.
                return JobInfo.JobId.ToString();
            }
        }
        public string CurrentAction {
            get {
                // Success wins over any status message, and a status message wins over the failed
                // text; a job with neither shows an empty string.
                if (jobInfo.IsFinishedsuccessfully)
                    return RentaZoResourceManager.Instance.GetResFxString("JobLastWord.Done");

                if (!String.IsNullOrEmpty(jobInfo.StatusMessage))
                    return jobInfo.StatusMessage;

                if (jobInfo.HadException)
                    return RentaZoResourceManager.Instance.GetResFxString("JobLastWord.Failed");

                return "";
            }
        }
        public enum JobStatusEnum {
            StatusError,
            StatusSuspended,
            StatusCancelled,
            StatusFinished,
            StatusWorking
        }

        public JobStatusEnum JobStatus {
            get {
                // Checked in this order, so a job that had an exception reports an error even when
                // it is also suspended or cancelled.
                if (jobInfo.HadException)
                    return JobStatusEnum.StatusError;
                else if (jobInfo.IsSuspended)
                    return JobStatusEnum.StatusSuspended;
                else if (jobInfo.IsCancelled)
                    return JobStatusEnum.StatusCancelled;
                else if (jobInfo.IsFinishedsuccessfully)
                    return JobStatusEnum.StatusFinished;
                else
                    return JobStatusEnum.StatusWorking;
            }
        }

        public JobProgressLog ProgressLog {
            get {
                return jobInfo.ProgressLog;
            }
        }

        protected void onJobInfoChanged() {
            if (InfoChanged != null)
                InfoChanged();
        }
    }
}
