/*
 * Bundles a sheet name, a multiple-sheets flag, a first row, an output builder and column
 * mappings, all set at construction and writable later.
 */
using System.Text;

namespace RentaZo.DocConverters.MuLiDelimited
{
	public class ExtraPreviewInfo
	{
		public string SheetName { get; set; }
		public bool MultipleSheets { get; set; }
		public string[] FirstRow { get; set; }
		public StringBuilder ContentToWrite { get; set; }
		public SheetMappingInfo ColMappings { get; set; }

		public ExtraPreviewInfo( string sheetName, bool multipleSheets, string[] firstRow, StringBuilder contentToWrite, SheetMappingInfo colMappings )
		{
			SheetName = sheetName;
			MultipleSheets = multipleSheets;
			FirstRow = firstRow;
			// Keeps the caller's builder by reference, so appends reach it.
			ContentToWrite = contentToWrite;
			ColMappings = colMappings;
		}
	}
}
