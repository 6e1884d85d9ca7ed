/*
 * The two source formats for preparing tabular data: Excel or CSV.
 */
namespace RentaZo.Termbase.Common.Server.CsvImport;

public enum PrepareTabularDataFormat
{
	Excel,
	Csv
}
