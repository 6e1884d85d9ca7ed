using System;
using System.Threading;

namespace Bridarix.Utils.Threading
{
	/// <summary>
	/// Time of last access (UTC), updated and read atomically from any thread.
	/// </summary>
	public class ThreadSafeTimestamp
	{
		private long ticks = DateTime.UtcNow.Ticks;

		public DateTime LastAccessed => new DateTime(Interlocked.Read(ref ticks), DateTimeKind.Utc);

		public void Touch()
		{
			Interlocked.Exchange(ref ticks, DateTime.UtcNow.Ticks);
		}
	}
}
