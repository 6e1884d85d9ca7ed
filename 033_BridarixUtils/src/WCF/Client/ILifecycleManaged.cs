using System;

namespace Bridarix.Utils.WCF.Client
{
	/// <summary>
	/// An object that a lifecycle manager may close when it has been idle long enough.
	/// </summary>
	public interface ILifecycleManaged
	{
		bool IsLifecycleManaged();

		DateTime LastAccessed { get; }

		void TryClose();
	}
}
