/*
 * Declares a two-member enumeration of batch check kinds, with no behaviour attached.
 */
namespace RentaZo.Project
{
	public enum BatchCheckType
	{
		InfoCollecting, 
		Processing
	}
}
