namespace Bridarix.Utils.Threading
{
	public interface ILockable
	{
		void WaitEnterLock();

		void ReleaseLock();
	}
}
