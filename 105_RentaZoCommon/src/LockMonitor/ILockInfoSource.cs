namespace RentaZo.Common.LockMonitor
{
	/// <summary>
	/// Provides a common interface for objects which have a lock and
	/// may have to monitored regarding their locking status.
	/// </summary>
	public interface ILockInfoSource
	{
		string LockName { get; }

		/// <summary>
		/// Answers for the calling thread only, and it is checked after every lock operation.
		/// </summary>
		bool IsLockHeldByThread();
	}
}
