/*
 * Two-valued direction enumeration, up or down, whose default is up.
 */
namespace RentaZo.Translation
{
	public enum UpDownDirection
	{
		up,
		down
	}
}
