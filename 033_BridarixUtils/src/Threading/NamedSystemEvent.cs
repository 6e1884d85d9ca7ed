using System.Threading;

namespace Bridarix.Utils.Threading
{
	/// <summary>
	/// A named event that other processes open by the same name to be signalled.
	/// </summary>
	public class NamedSystemEvent
	{
		private readonly EventWaitHandle handle;

		public NamedSystemEvent(string name, bool manualReset)
		{
			handle = new EventWaitHandle(false, manualReset ? EventResetMode.ManualReset : EventResetMode.AutoReset, name);
		}

		public void Set()
		{
			handle.Set();
		}
	}
}
