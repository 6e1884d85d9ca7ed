using System.Threading;

namespace RentaZo.Common.Threading
{
	/// <summary>
	/// The program's reader/writer lock: a ReaderWriterLockSlim that lets a thread holding it take it again
	/// (the corpus registry and the server documents take a lock inside code that may already hold it).
	/// </summary>
	public class RWLockSlim : ReaderWriterLockSlim
	{
		public RWLockSlim()
			: base(LockRecursionPolicy.SupportsRecursion)
		{
		}
	}
}
