namespace RentaZo.Alignment
{
	/// <summary>
	/// Interface for the DP matrix that is used during an alignment process.
	/// </summary>
	public interface IDPMatrix
	{
		/// <summary>
		/// Cells are returned by reference and changed in place, so the interface needs no setter.
		/// </summary>
		DPMatrixElement this [int i, int j]
		{
			get;
		}
	}
}
