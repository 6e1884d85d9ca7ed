using Bridarix.Utils.Threading;

namespace RentaZo.Common.ResFx
{
	/// <summary>
	/// The open handles of a resource's data, counted under its named system lock.
	/// </summary>
	public interface IResourceOpenInfo
	{
		NamedSystemLock OpenLock { get; }

		int OpenCount { get; }

		void IncOpenCount();

		void DecOpenCount();

		bool IsOpenCountZero();
	}
}
