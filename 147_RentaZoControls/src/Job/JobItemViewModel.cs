using System;
using RentaZo.Common.Job;
using RentaZo.Controls.Job.TaskTracker;
using RentaZo.Controls.WPF;

namespace RentaZo.Controls.Job
{
    /// <summary>
    /// A job row of the task tracker (in no part of the first commit; written from TaskTrackerViewModel,
    /// TaskTrackerView and JobResultHandlerRegistry): the job's state, log and group, taken from its JobInfo.
    /// </summary>
    public class JobItemViewModel : HierarchicalListViewItemViewModelBase
    {
        public enum JobStatus { Unknown, Pending, Waiting, Running, Finished, FinishedWithError, Cancelled }

        private JobInfo jobInfo;

        public JobItemViewModel(ClientJobInfo clientJobInfo)
            : this(clientJobInfo.JobInfo, clientJobInfo.ServerURL)
        {
            if (clientJobInfo.StatusUnknown)
                Status = JobStatus.Unknown;
        }

        public JobItemViewModel(JobInfo jobInfo, string serverUrl)
        {
            NodeType = NodeTypeEnum.DocumentNode;
            Id = jobInfo.JobId;
            Server = serverUrl;
            IsResourceOperations = JobTypeIds.IsResourceOperation(jobInfo.JobTypeId);
            GroupName = jobInfo.ProjectName ?? string.Empty;
            Update(jobInfo);
            Name = GroupedName;
        }

        public Guid Id { get; set; }
        public JobStatus Status { get; set; }
        public string Server { get; private set; }
        public string GroupName { get; private set; }
        public bool IsResourceOperations { get; private set; }
        public DateTime Started => jobInfo.Created;
        public JobProgressLog ProgressLog { get; set; }
        public bool IsResultOpenable => jobInfo.IsResultOpenable();

        /// <summary>The row's name under its group: the job's description, else its localized type.</summary>
        public string GroupedName => string.IsNullOrEmpty(jobInfo.Description) ? JobTypeIds.GetLocalizedJobType(jobInfo.JobTypeId) : jobInfo.Description;

        /// <summary>The row's name in the flat list, which also names the group.</summary>
        public string NotGroupedName => string.IsNullOrEmpty(GroupName) ? GroupedName : GroupName + " - " + GroupedName;

        /// <summary>True when the log has as many lines as the given one (logs only grow).</summary>
        public bool LogEquals(JobProgressLog other)
        {
            return ProgressLog != null && other != null && ProgressLog.LogLineCount == other.LogLineCount;
        }

        internal void Update(JobInfo info)
        {
            jobInfo = info;
            ProgressLog = info.ProgressLog;
            Status = info.IsPending ? JobStatus.Pending
                : info.IsSuspended ? JobStatus.Waiting
                : !info.IsExecutionFinished ? JobStatus.Running
                : info.IsCancelled ? JobStatus.Cancelled
                : info.IsFinishedsuccessfully ? JobStatus.Finished
                : JobStatus.FinishedWithError;
            RaisePropertyChanged(string.Empty);
        }
    }
}
