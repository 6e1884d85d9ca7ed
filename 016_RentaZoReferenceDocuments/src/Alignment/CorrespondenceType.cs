/*
 * Names correspondence kinds; None, listed first, is the zero default.
 */
namespace RentaZo.ReferenceDocuments.Alignment
{
	public enum CorrespondenceType
	{
		None,
		C1_1,
		C0_1,
		C1_0,
		C1_2,
		C2_1,
		C2_2,
	}
}
