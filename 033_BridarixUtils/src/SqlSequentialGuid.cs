using System;

namespace Bridarix.Utils
{
	/// <summary>
	/// Guids for new database rows that sort in creation order the way SQL Server compares
	/// uniqueidentifier values (its last six bytes weigh most): those bytes carry the time.
	/// </summary>
	public static class SqlSequentialGuid
	{
		private static readonly object sync = new object();
		private static long lastStamp;

		public static Guid NewGuid()
		{
			long stamp;
			lock (sync)
			{
				// milliseconds, kept strictly rising so guids made in one millisecond still sort in order
				stamp = Math.Max(DateTime.UtcNow.Ticks / TimeSpan.TicksPerMillisecond, lastStamp + 1);
				lastStamp = stamp;
			}
			byte[] bytes = Guid.NewGuid().ToByteArray();
			for (int i = 15; i >= 10; i--)
			{
				bytes[i] = (byte)stamp;
				stamp >>= 8;
			}
			return new Guid(bytes);
		}
	}
}
