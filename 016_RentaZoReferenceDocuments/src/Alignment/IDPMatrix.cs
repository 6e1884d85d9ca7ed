/*
 * Exposes read-only access to DPMatrixElement values through a two-index lookup.
 */
namespace RentaZo.ReferenceDocuments.Alignment
{
	public interface IDPMatrix
	{
		DPMatrixElement this[int i, int j] { get; }
	}
}
