/*
 * Declares an empty public class with no members.
 */
namespace RentaZo.Common.Diagnostics
{
	public class TMNumberCollector
	{
	}
}
