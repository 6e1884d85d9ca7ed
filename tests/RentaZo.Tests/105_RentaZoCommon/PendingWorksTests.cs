using System;
using System.Threading;
using System.Threading.Tasks;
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
			Assert.Same(b, System.Threading.Tasks.Task.Run(() => works.GetNextWorkForCurrentThread(CancellationToken.None, 0)).Result);
			Assert.Null(System.Threading.Tasks.Task.Run(() => works.GetNextWorkForCurrentThread(CancellationToken.None, 50)).Result);
			// Asking again frees "a" for this thread.
			Assert.Same(a2, works.GetNextWorkForCurrentThread(CancellationToken.None, 0));
		}
	}
}
