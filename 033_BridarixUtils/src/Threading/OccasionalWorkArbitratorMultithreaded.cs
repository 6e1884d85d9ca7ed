using System;
using System.Threading;

namespace Bridarix.Utils.Threading
{
	/// <summary>
	/// Lets an occasional job run at most once an interval, whichever thread asks; with
	/// runAtFirstCall the first call may run it, otherwise the first run is one interval later.
	/// </summary>
	public class OccasionalWorkArbitratorMultithreaded
	{
		private readonly long intervalTicks;
		private long nextRunTicks;

		public OccasionalWorkArbitratorMultithreaded(TimeSpan interval, bool runAtFirstCall)
		{
			intervalTicks = interval.Ticks;
			nextRunTicks = runAtFirstCall ? DateTime.UtcNow.Ticks : DateTime.UtcNow.Ticks + intervalTicks;
		}

		public bool MayExecuteNow()
		{
			long now = DateTime.UtcNow.Ticks;
			long next = Interlocked.Read(ref nextRunTicks);
			return now >= next && Interlocked.CompareExchange(ref nextRunTicks, now + intervalTicks, next) == next;
		}
	}
}
