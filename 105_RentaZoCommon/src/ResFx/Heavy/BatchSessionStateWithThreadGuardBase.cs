/*
 * Two interchangeable bases implement Touch and LastAccessed for batch sessions. One delegates to
 * a ThreadGuard and exposes its activity scope for BatchProtectionScope. The other stores UTC
 * ticks in a long that it reads and writes atomically.
 */
using Bridarix.Utils.Threading;
using System;

namespace RentaZo.Common.ResFx.Heavy
{
	public abstract class BatchSessionStateWithThreadGuardBase : BatchSessionBase
	{
		private readonly ThreadGuard threadGuard = new ThreadGuard();

		public override void Touch()
		{
			threadGuard.Touch();
		}

		public override DateTime LastAccessed => threadGuard.LastAccessed;

		public IDisposable GetActivityScope()
		{
			return threadGuard.GetActivityScope();
		}
	}

	public abstract class BatchSessionStateWithTimestampBase : BatchSessionBase
	{
		/// <summary>
		/// Initialised at construction, so a new session counts as accessed when it was created.
		/// </summary>
		private long ilkLastAccessedTicks = DateTime.UtcNow.Ticks;

		public override void Touch()
		{
			DateTime utcNow = DateTime.UtcNow;
			System.Threading.Interlocked.Exchange(ref ilkLastAccessedTicks, utcNow.Ticks);
		}

		public override DateTime LastAccessed
		{
			get
			{
				// Adding 0 through Interlocked is an atomic read of the 64-bit value, so the read
				// cannot be torn on 32-bit platforms.
				long ticks = System.Threading.Interlocked.Add(ref ilkLastAccessedTicks, 0L);
				return new DateTime(ticks, DateTimeKind.Utc);
			}
		}
	}
}
