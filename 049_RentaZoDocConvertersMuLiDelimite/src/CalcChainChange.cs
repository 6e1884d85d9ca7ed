/*
 * Carries one calculation chain change as read-only fields: a cell index, its source cell index,
 * and an insertion flag.
 */
namespace RentaZo.DocConverters.MuLiDelimited
{
	internal class CalcChainChange
	{
		public readonly string CalcCellIndex;
		public readonly string CalcCellSourceIndex;
		public readonly bool Inserted;

		public CalcChainChange(string calcCellIndex, string calcCellSourceIndex, bool inserted)
		{
			this.CalcCellIndex = calcCellIndex;
			this.CalcCellSourceIndex = calcCellSourceIndex;
			this.Inserted = inserted;
		}
	}
}
