/*
 * Enumerates two join tag options, inline and structural.
 */
namespace RentaZo.DocConverters.MXLIFF
{
	public enum JoinTagOptions
	{
		Inline,
		Structural
	}
}
