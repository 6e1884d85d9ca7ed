// The settings UI (095) fills its preview from the delimited reader (CsvImport), internal to the filter.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("RentaZo.DocConverters.MuLiDelimited.UI")]
