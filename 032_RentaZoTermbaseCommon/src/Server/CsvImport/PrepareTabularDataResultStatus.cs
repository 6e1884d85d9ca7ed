/*
 * Outcomes of preparing tabular data: success, or a zip with no data, with several data files, or
 * that is invalid.
 */
namespace RentaZo.Termbase.Common.Server.CsvImport;

public enum PrepareTabularDataResultStatus
{
	Success,
	NoDataInZip,
	MultipleDataInZip,
	InvalidZip
}
