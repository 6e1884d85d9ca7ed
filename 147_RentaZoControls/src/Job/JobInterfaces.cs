/*
 * Collects the interfaces around client jobs: scheduling a job with start info, GUI contexts that
 * expose an owner form and then a progress form, an adapter over the job manager for listing,
 * change subscriptions, cancelling and removal, a result handler, and loading and saving task
 * tracker data.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using RentaZo.Common;
using RentaZo.Common.Job;

namespace RentaZo.Controls.Job
{
    public interface IClientJobScheduler
    {
        void ScheduleJob(IJob job, JobStartInfo jobStartInfo);
    }

    public interface IGuiContextOwnerForm : IGuiContext
    {
        Form OwnerForm { get; }
    }

    /// <summary>
    /// Extends the owner-form context, so every progress-form context also supplies OwnerForm and
    /// whatever IGuiContext declares.
    /// </summary>
    public interface IGuiContextProgressForm : IGuiContextOwnerForm
    {
        ProgressForm ProgressForm { get; }

        void InvokeOnProgressForm(MethodInvoker inv);

        void MakeProgressFormHideable();

        bool IsProgressFormHidden { get; }
    }

    public interface IJobManagerAdapter
    {
        void RegisterRememberedTaskTrackerJobs(IEnumerable<Tuple<string, JobInfo>> jobs);

        ClientJobInfoList ListAllJobs();

        void SubscribeToAnyJobChange(ClientJobManager.MultipleJobChangesDelegate multipleJobChangesDelegate);

        void UnSubscribeFromAnyJobChange(ClientJobManager.MultipleJobChangesDelegate multipleJobChangesDelegate);

        List<Guid> RemoveClosed(bool includeEndedWithError);

        void RemoveJob(Guid id);

        void SetJobCancelled(Guid id);
    }

    public interface IJobResultHandler
    {
        void HandleResult(object result, string serverUrl);
    }

    /// <summary>
    /// Load and Save move the same TaskTrackerPersistedData type, so whatever Save stores can be
    /// handed back by a later Load.
    /// </summary>
    public interface ITaskTrackerPersistence
    {
        TaskTrackerPersistedData Load();

        void Save(TaskTrackerPersistedData persistedJobData);
    }
}
