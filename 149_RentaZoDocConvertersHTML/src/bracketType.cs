/*
 * Lists bracket kinds, none, round and square, valued zero to two.
 */
namespace RentaZo.DocConverters.HTML
{
	public enum bracketType
	{
		None = 0,
		Round = 1,
		Square = 2
	}
}
