using System;

namespace Bridarix.Utils
{
	/// <summary>
	/// A heavy resource or session whose idle time a lifecycle manager watches: Touch records an access.
	/// </summary>
	public interface ILifecycleManaged
	{
		void Touch();

		DateTime LastAccessed { get; }
	}
}
