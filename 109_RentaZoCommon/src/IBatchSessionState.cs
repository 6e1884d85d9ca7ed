using RentaZo.Common.PerformanceCounters;
using System;
using Bridarix.Utils;

namespace RentaZo.Common{
	/// <summary>
	/// This is a common base interface for all kind of batches. Using this the API does not need to know anything about the concrete types
	/// but it still needs to know that there are batches and remoting session state for them should be created.
	/// </summary>
	public interface IBatchSessionState : IDisposable {
		/// <summary>
		/// Lets the API refresh a batch's last-used time without knowing the concrete batch type.
		/// </summary>
		void UpdateResourceLastUsedTime();

	}
}
