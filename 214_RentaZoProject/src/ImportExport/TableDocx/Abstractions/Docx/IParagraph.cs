/*
 * Exposes a paragraph's Aspose.Words alignment and style name as settable properties.
 */
using Aspose.Words;

namespace RentaZo.Project.ImportExport.TableDocx.Abstractions.Docx;

public interface IParagraph
{
    ParagraphAlignment Alignment { get; set; }

    string StyleName { get; set; }
}
