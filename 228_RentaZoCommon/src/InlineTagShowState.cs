/*
 * Lists four display states, from Short through Long.
 */
namespace RentaZo.Common
{
	public enum InlineTagShowState
	{
		Short,
		Medium,
		Filtered,
		Long
	}
}
