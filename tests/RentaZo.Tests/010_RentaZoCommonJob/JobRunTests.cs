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
            public override void DoJob()
            {
                JobInfo.MaxProgress = 3;
                for (int i = 1; i <= 3; i++)
                {
                    JobInfo.CurrentProgress = i;
                    JobInfo.LogInfo("step " + i);
                }
                if (Fail)
                    throw new InvalidOperationException("disk gone");
                Result = 42;
            }
        }

        // As ClientJobManager.RegisterLocalJob starts a local job: on the thread pool, followed through JobStatusChanged.
        static (JobInfo, List<int>) run(CountJob job)
        {
            var progress = new List<int>();
            var finished = new ManualResetEventSlim();
            job.JobInfo.JobStatusChanged += ji => { lock (progress) progress.Add(ji.CurrentProgress); if (ji.IsExecutionFinished) finished.Set(); };
            ThreadPool.QueueUserWorkItem(o => job.Execute(o), new JobStartInfo(false));
            Assert.True(finished.Wait(10000));
            return (job.JobInfo, progress);
        }

        [Fact]
        public void JobReportsProgressAndResultOrFailure()
        {
            var ok = new CountJob();
            var (info, progress) = run(ok);
            Assert.True(info.IsFinishedsuccessfully);
            Assert.Null(info.Exception);
            Assert.Equal(42, ok.Result);
            Assert.Equal(typeof(int).ToString(), info.ResultType);
            Assert.Equal(new[] { 1, 2, 3 }, progress.Distinct().Where(p => p > 0));
            Assert.Equal(new[] { "step 1", "step 2", "step 3" }, info.ProgressLog.GetLines().Select(l => l.Text.Trim()).Where(t => t.Length > 0).Take(3));

            var bad = new CountJob { Fail = true };
            (info, _) = run(bad);
            Assert.False(info.IsFinishedsuccessfully);
            Assert.True(info.IsExecutionFinished);
            var ex = Assert.IsType<JobFailedException>(info.Exception);
            Assert.Equal("disk gone", ex.InnerException.Message);
            Assert.Null(bad.Result);
        }
    }
}
