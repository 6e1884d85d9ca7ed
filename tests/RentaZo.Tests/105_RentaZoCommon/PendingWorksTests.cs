using System;
using System.Threading;
using System.Threading.Tasks;
using RentaZo.Common.Async;
using RentaZo.Common.AsyncWorkUnit;
using Xunit;

namespace RentaZo.Tests
{
	public class PendingWorksTests
	{
		private class Unit : PersistentWorkUnitInfo
		{
			public string Affinity;
			public override string WorkUnitTypeId => "T";
			public override string ExecutorTypeString => "";
			public override PersistentWorkUnitDiagnosticInfo GetDiagnosticInfo() => null;
			public override void CleanupResources() { }
			public override PersistentWorkUnitInfo Clone() => this;
		}

		private class ByAffinity : IWorkUnitAffinityProvider
		{
			public string GetAffinity(PersistentWorkUnitInfo wu) => ((Unit)wu).Affinity;
		}

		private static WorkUnitTask Task(string affinity) => new WorkUnitTask(new Unit { Affinity = affinity, WorkUnitId = Guid.NewGuid() });

		// On a thread of its own (a task's Result may run the task inline on the asking thread).
		private static WorkUnitTask OnOtherThread(Func<WorkUnitTask> ask)
		{
			WorkUnitTask got = null;
			var thread = new Thread(() => got = ask());
			thread.Start();
			thread.Join();
			return got;
		}

		[Fact]
		public void UnitsOfOneAffinityNeverRunTogetherAndCancelledOnesAreSkipped()
		{
			var works = new PendingWorks(new ByAffinity());
			WorkUnitTask a1 = Task("a"), a2 = Task("a"), b = Task("b"), cancelled = Task("c");
			works.SubmitNew(a1);
			works.SubmitNew(a2);
			works.SubmitNew(cancelled);
			works.SubmitNew(b, priority: true);
			works.Cancel(cancelled.WorkUnitInfo.WorkUnitId);

			Assert.Same(a1, works.GetNextWorkForCurrentThread(CancellationToken.None, 0));
			// Another worker may not take a2 while this thread holds "a".
			Assert.Same(b, OnOtherThread(() => works.GetNextWorkForCurrentThread(CancellationToken.None, 0)));
			Assert.Null(OnOtherThread(() => works.GetNextWorkForCurrentThread(CancellationToken.None, 50)));
			// Asking again frees "a" for this thread.
			Assert.Same(a2, works.GetNextWorkForCurrentThread(CancellationToken.None, 0));
		}

		[Fact]
		public void StatusFilterMatchesOnlyUnitsOfThatStatus()
		{
			var filter = new ListWorkUnitsSimpleFilter { Status = PersistentWorkUnitMeta.Statuses.Finished };
			Assert.True(filter.IsMatch(new Unit { Status = PersistentWorkUnitMeta.Statuses.Finished }));
			Assert.False(filter.IsMatch(new Unit { Status = PersistentWorkUnitMeta.Statuses.Queued }));
		}

		[Fact]
		public void WaitOnTaskStaysBusyWhileANewerTaskRuns()
		{
			var first = new TaskCompletionSource<bool>();
			var second = new TaskCompletionSource<bool>();
			var wait = new WaitOnTask(first.Task);
			wait.SetTask(second.Task);
			first.SetResult(true);
			Thread.Sleep(300);
			Assert.False(wait.IsReady);
			second.SetResult(true);
			wait.Wait();
		}
	}
}
