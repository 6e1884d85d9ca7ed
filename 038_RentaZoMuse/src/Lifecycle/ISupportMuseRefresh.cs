/*
 * Declares a single operation that implementers use to refresh their registered muses.
 */
namespace RentaZo.Muse.Lifecycle
{
	public interface ISupportMuseRefresh
	{
		void RefreshRegisteredMuses();
	}
}
