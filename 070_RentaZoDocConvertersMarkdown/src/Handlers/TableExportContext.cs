/*
 * Immutable bundle of table export state: cell contents keyed by an integer, the current row and
 * column, and a writing-phase flag.
 */
using System.Collections.Generic;

namespace RentaZo.DocConverters.Markdown.Handlers
{
    public class TableExportContext
    {
        public TableExportContext(Dictionary<int, List<string>> tableCellsContent, 
                                    int tableRow, int tableColumn, bool tableWritingPhase)
        {
            // The dictionary reference is stored as given, so later changes made through other
            // references show up here.
            TableCellsContent = tableCellsContent;
            TableRow = tableRow;
            TableColumn = tableColumn;
            TableWritingPhase = tableWritingPhase;
        }
        
        public Dictionary<int, List<string>> TableCellsContent { get; }
        public int TableRow { get; }
        public int TableColumn { get; }
        public bool TableWritingPhase { get; }
    }
}
