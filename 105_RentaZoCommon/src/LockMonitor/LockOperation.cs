/*
 * Names the lock operations reported with each lock state change.
 */
namespace RentaZo.Common.LockMonitor
{
	public enum LockOperation
	{
		Acquire,
		Release,
		AcquireReader,
		ReleaseReader,
		AcquireWriter,
		ReleaseWriter,
		UpgradeToWriter,
		DowngradeFromWriter
	}
}
