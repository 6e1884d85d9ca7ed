namespace RentaZo.Networking.Common.ServerProject
{
	/// <summary>
	/// No explicit values, so RentaZo is 0 and Trados 1; reordering changes stored values.
	/// </summary>
	public enum StatisticsAlgorithm
	{
        /// <summary>
        /// rentaZo's own statistics algorithm.
        /// </summary>
		RentaZo,

        /// <summary>
        /// Trados Workbench 6 statistics algorithm.
        /// </summary>
		Trados
	}
}
