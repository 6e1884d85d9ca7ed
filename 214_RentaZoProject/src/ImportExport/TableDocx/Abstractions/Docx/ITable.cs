/*
 * Builds an Aspose.Words table one cell at a time. A table starts without auto-fit and takes a
 * title and description. Cells are inserted singly or merged into the previous cell, rows and the
 * table are ended explicitly, and the background and preferred width apply to cells.
 */
using System.Drawing;
using Aspose.Words.Tables;

namespace RentaZo.Project.ImportExport.TableDocx.Abstractions.Docx;

public interface ITable
{
    void StartTableNoAutoFit(string title, string description);

    void EndTable();

    void InsertCell();

    void InsertCellsMergeToPrevious(int count);

    void EndRow();

    Color CellBackground { get; set; }

    PreferredWidth CellWidth { get; set; }

}
