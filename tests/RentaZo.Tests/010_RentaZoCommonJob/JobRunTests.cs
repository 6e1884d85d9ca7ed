using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using RentaZo.Common.Job;
using Xunit;

namespace RentaZo.Tests
{
    public class JobRunTests
    {
        class CountJob : JobBaseWithExecutionContext<INoGuiContext>
        {
            public bool Fail;
            public readonly ManualResetEventSlim Go = new ManualResetEventSlim();
            public override void DoJob()
            {
                Go.Wait(10000);
                JobInfo.MaxProgress = 3;
                for (int i = 1; i <= 3; i++)
                {
                    JobInfo.CurrentProgress = i;
                    JobInfo.LogInfo("step " + i);
                }
                // A step named as 136's remote TM import names its own, by a source of its callers' (the job log refused those).
                JobInfo.StatusNewPhaseLocalized(RentaZo.Common.ExceptionMessageSources.Server, "TM.Import.RemoteTM.Step2");
                if (Fail)
                    throw new InvalidOperationException("disk gone");
                Result = 42;
            }
        }

        // Registered with ClientJobManager, which starts it on the thread pool; waited for through its change notifications.
        static (JobInfo, List<int>) run(CountJob job)
        {
            var progress = new List<int>();
            job.JobInfo.JobStatusChanged += ji => { lock (progress) progress.Add(ji.CurrentProgress); };
            ClientJobManager.Instance.RegisterLocalJob(job, false);
            // the job starts once the manager waits for it (the predicate runs inside the wait loop)
            return (ClientJobManager.Instance.WaitForJobToFinish(job.JobInfo.JobId, true, false, () => { job.Go.Set(); return false; }), progress);
        }

        [Fact]
        public void JobReportsProgressAndResultOrFailure()
        {
            var ok = new CountJob();
            var (info, progress) = run(ok);
            Assert.True(info.IsFinishedsuccessfully);
            Assert.Null(info.Exception);
            Assert.Equal(42, ClientJobManager.Instance.EndJob(info.JobId));
            Assert.True(info.IsClosed);
            Assert.Equal(typeof(int).ToString(), info.ResultType);
            Assert.Equal(new[] { 1, 2, 3 }, progress.Distinct().Where(p => p > 0));
            Assert.Equal(new[] { "step 1", "step 2", "step 3" }, info.ProgressLog.GetLines().Select(l => l.Text.Trim()).Where(t => t.Length > 0).Take(3));

            var bad = new CountJob { Fail = true };
            var ex = Assert.Throws<JobFailedException>(() => run(bad));
            Assert.Equal("disk gone", ex.InnerException.Message);
            Assert.True(bad.JobInfo.IsExecutionFinished);
            Assert.False(bad.JobInfo.IsFinishedsuccessfully);
            Assert.Null(ClientJobManager.Instance.EndJob(bad.JobInfo.JobId));
        }

        class FormJob : JobWithProgressFormBase
        {
            public FormJob() : base(null) { }
            public RentaZo.Common.ProgressForm Form => progressForm;
            public override void DoJob() { JobInfo.MaxProgress = 2; JobInfo.CurrentProgress = 2; }
        }

        // Runs on the UI thread with its progress form shown (needs the X display of xvfb-run).
        [Fact]
        public void JobWithProgressFormRunsWithItsFormShown()
        {
            var job = new FormJob();
            job.ExecuteWithProgressForm();
            Assert.True(job.JobInfo.IsFinishedsuccessfully && job.JobInfo.IsClosed);
            // started by the job (Running), or already told of its end (Finished)
            Assert.Contains(job.Form.ProgressState, new[] { RentaZo.Common.ProgressForm.ProgressStateEnum.Running, RentaZo.Common.ProgressForm.ProgressStateEnum.Finished });
            job.Form.Dispose();
        }
    }
}
