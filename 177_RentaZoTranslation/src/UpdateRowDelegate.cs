/*
 * Delegate type for a void callback that takes one integer argument.
 */
namespace RentaZo.Translation
{
	public delegate void UpdateRowDelegate(int i);
}
