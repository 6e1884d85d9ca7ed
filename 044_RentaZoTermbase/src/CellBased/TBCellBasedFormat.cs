/*
 * Lists the two cell-based output formats, CSV and XLSX.
 */
namespace RentaZo.Termbase.CellBased
{
	public enum TBCellBasedFormat
	{
		CSV,
		XLSX
	}
}
