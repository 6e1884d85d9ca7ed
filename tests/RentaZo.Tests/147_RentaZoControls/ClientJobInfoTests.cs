using System.Threading;
using RentaZo.Common.Job;
using Xunit;

namespace RentaZo.Tests
{
    public class ClientJobInfoTests
    {
        class GatedJob : JobBaseWithExecutionContext<INoGuiContext>
        {
            public readonly ManualResetEventSlim Go = new ManualResetEventSlim();
            public override void DoJob() { Go.Wait(10000); }
        }

        // A progress view follows the job's changes while another part waits for its finish; the view still hears the finish.
        // In a program of its own, as the job manager and its change timer are shared by every job of the run.
        [Fact]
        public void ChangeSubscriberHearsTheFinishBesideAFinishSubscriber() => ProgramStart.InNewProgram(() =>
        {
            var job = new GatedJob();
            var finishSeen = new ManualResetEventSlim();
            ClientJobManager.Instance.RegisterLocalJob(job, false);
            ClientJobManager.Instance.SubsribeToJobChange(job.JobInfo.JobId, ji => { if (ji.IsExecutionFinished) finishSeen.Set(); });
            ClientJobManager.Instance.SubsribeToJobFinished(job.JobInfo.JobId, ji => { });
            job.Go.Set();
            Assert.True(finishSeen.Wait(10000));
            ClientJobManager.Instance.EndJob(job.JobInfo.JobId);
        });
    }
}
