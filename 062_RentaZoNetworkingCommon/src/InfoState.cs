/*
 * Marks whether an item is unchanged, newly created or updated.
 */
namespace RentaZo.Networking.Common
{
	public enum InfoState
	{
		Unchanged,
		New,
		Updated
	}
}
