/*
 * Drives table construction on the shared Aspose builder: callers start a table, insert cells, end
 * rows and end the table, while the cell properties set shading and preferred width on the
 * builder's cell format.
 */
using Aspose.Words.Tables;
using System.Drawing;

namespace RentaZo.Project.ImportExport.TableDocx.Abstractions.Docx
{
    internal class Table : ITable
    {
        private readonly global::Aspose.Words.DocumentBuilder _builder;

        public Table(global::Aspose.Words.DocumentBuilder builder)
        {
            _builder = builder;
        }

        public void StartTableNoAutoFit(string title, string description)
        {
            // A cell is inserted before the title, description and auto-fit flag are set and
            // removed afterwards, so those table properties are applied without leaving an extra
            // cell in the output.
            var table = _builder.StartTable();
            var cell = _builder.InsertCell();

            table.Title = title;
            table.Description = description;
            table.AllowAutoFit = false;

            cell.Remove();
        }

        public void EndTable() => _builder.EndTable();

        public void InsertCell() => _builder.InsertCell();
        public void InsertCellsMergeToPrevious(int count)
        {
            // The first inserted cell starts a horizontal merge and each later one joins the
            // previous; e.g. count 3 gives First, Previous, Previous. The merge setting stays on
            // the builder's cell format after the loop.
            _builder.CellFormat.HorizontalMerge = CellMerge.First;
            for (var i = 0; i < count; i++)
            {
                _builder.InsertCell();
                _builder.CellFormat.HorizontalMerge = CellMerge.Previous;
            }
        }
        
        public void EndRow()
        {
            _builder.EndRow();
        }

        public Color CellBackground
        {
            get => _builder.CellFormat.Shading.BackgroundPatternColor;
            set => _builder.CellFormat.Shading.BackgroundPatternColor = value;
        }

        public PreferredWidth CellWidth
        {
            get => _builder.CellFormat.PreferredWidth;
            set => _builder.CellFormat.PreferredWidth = value;
        }
    }
}
