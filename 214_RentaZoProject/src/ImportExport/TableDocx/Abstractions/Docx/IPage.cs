/*
 * Page setup for the export: paper size, orientation and margins, plus the width available for
 * content.
 */
using Aspose.Words;
using Aspose.Words.Tables;

namespace RentaZo.Project.ImportExport.TableDocx.Abstractions.Docx
{
	public interface IPage
	{
		PaperSize PaperSize { get; set; }

		Orientation Orientation { get; set; }

		Aspose.Words.Margins Margins { get; set; }

		double AvailableWidth { get; }
	}
}
