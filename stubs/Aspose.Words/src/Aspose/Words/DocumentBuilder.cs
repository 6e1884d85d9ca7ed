// Stand-in for Aspose.Words (not used: its package needs a paid licence key): only the members the program's files call.
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DocumentFormat.OpenXml;
using Aspose.Words.Tables;
using W = DocumentFormat.OpenXml.Wordprocessing;

namespace Aspose.Words
{
    /// <summary>
    /// Writes text and tables into a new document at a cursor. Text goes into runs with the
    /// builder's font; "\r" or "\n" starts a new paragraph, "\v" is a line break, "\t" a tab and
    /// "\f" a page break. Tables are built row by row: InsertCell, EndRow, EndTable.
    /// </summary>
    public class DocumentBuilder
    {
        private readonly W.RunProperties font = new W.RunProperties();
        private readonly Stack<W.RunProperties> savedFonts = new Stack<W.RunProperties>();
        private readonly W.ParagraphProperties paragraphFormat = new W.ParagraphProperties();
        private W.Paragraph paragraph;
        private W.Paragraph afterTable;
        private W.Table table;
        private W.TableRow row;
        internal W.TableCell Cell;
        internal readonly Dictionary<W.TableCell, CellMerge> Merges = new Dictionary<W.TableCell, CellMerge>();

        public DocumentBuilder()
        {
            Document = new Document();
            paragraph = Document.Main.Document.Body.GetFirstChild<W.Paragraph>();
            Font = new Font(font, Document);
            ParagraphFormat = new ParagraphFormat(paragraphFormat, Document, () => paragraph.ParagraphProperties = (W.ParagraphProperties)paragraphFormat.CloneNode(true));
            CellFormat = new CellFormat(this);
            PageSetup = new PageSetup(Document.Main.Document.Body.GetFirstChild<W.SectionProperties>());
        }

        public Document Document { get; }

        /// <summary>The font of the text written next.</summary>
        public Font Font { get; }

        /// <summary>The format of the current paragraph and of those started after it.</summary>
        public ParagraphFormat ParagraphFormat { get; }

        public CellFormat CellFormat { get; }

        public PageSetup PageSetup { get; }

        public void Write(string text)
        {
            var pending = new StringBuilder();
            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                if (c != '\r' && c != '\n' && c != '\v' && c != '\t' && c != '\f')
                {
                    pending.Append(c);
                    continue;
                }
                Flush(pending);
                if (c == '\r' || c == '\n')
                {
                    if (c == '\r' && i + 1 < text.Length && text[i + 1] == '\n')
                        i++;
                    var next = NewParagraph();
                    paragraph.InsertAfterSelf(next);
                    paragraph = next;
                }
                else
                    AddRun(c == '\t' ? new W.TabChar() : c == '\v' ? new W.Break() : (OpenXmlElement)new W.Break { Type = W.BreakValues.Page });
            }
            Flush(pending);
        }

        private void Flush(StringBuilder pending)
        {
            if (pending.Length == 0)
                return;
            AddRun(new W.Text(pending.ToString()) { Space = SpaceProcessingModeValues.Preserve });
            pending.Clear();
        }

        private void AddRun(OpenXmlElement content)
        {
            var run = new W.Run();
            if (font.HasChildren)
                run.Append(font.CloneNode(true));
            run.Append(content);
            paragraph.Append(run);
            if (Document.TrackAuthor != null)
                Document.Mark(run, new W.InsertedRun());
        }

        private W.Paragraph NewParagraph() =>
            paragraphFormat.HasChildren ? new W.Paragraph(paragraphFormat.CloneNode(true)) : new W.Paragraph();

        /// <summary>Keeps the font, to be put back by PopFont.</summary>
        public void PushFont() => savedFonts.Push((W.RunProperties)font.CloneNode(true));

        public void PopFont()
        {
            var saved = savedFonts.Pop();
            font.RemoveAllChildren();
            foreach (var child in saved.ChildElements)
                font.Append(child.CloneNode(true));
        }

        /// <summary>Starts a table before the current paragraph; the table takes its content from InsertCell on.</summary>
        public Table StartTable()
        {
            afterTable = paragraph;
            table = new W.Table(new W.TableProperties(new W.TableWidth { Type = W.TableWidthUnitValues.Auto, Width = "0" }));
            paragraph.InsertBeforeSelf(table);
            return new Table(table, Document);
        }

        /// <summary>Adds a cell to the current row (starting a row when none is open) and moves into it.</summary>
        public Cell InsertCell()
        {
            if (row == null)
                table.Append(row = new W.TableRow());
            Cell = new W.TableCell(paragraph = NewParagraph());
            CellFormat.ApplyTo(Cell);
            row.Append(Cell);
            return new Cell(Cell, Document);
        }

        /// <summary>
        /// Ends the row. A cell marked Previous that follows a cell marked First (or another such
        /// Previous cell) is merged into it: the first cell spans their columns.
        /// </summary>
        public void EndRow()
        {
            W.TableCell head = null;
            foreach (var cell in row.Elements<W.TableCell>().ToList())
            {
                Merges.TryGetValue(cell, out CellMerge merge);
                if (merge == CellMerge.Previous && head != null)
                {
                    var tcPr = head.TableCellProperties;
                    Ox.Set(tcPr, new W.GridSpan { Val = (tcPr.GridSpan?.Val ?? 1) + 1 });
                    cell.Remove();
                }
                else
                    head = merge == CellMerge.First ? cell : null;
            }
            Merges.Clear();
            row = null;
        }

        /// <summary>Ends the table, giving it the column grid of its widest row, and moves to the paragraph after it.</summary>
        public void EndTable()
        {
            var widest = table.Elements<W.TableRow>().OrderByDescending(r => r.Elements<W.TableCell>().Count()).FirstOrDefault();
            var cells = widest?.Elements<W.TableCell>().ToList() ?? new List<W.TableCell>();
            double share = (PageSetup.PageWidth - PageSetup.LeftMargin - PageSetup.RightMargin) * 20 / System.Math.Max(1, cells.Count);
            var grid = new W.TableGrid(cells.Select(c =>
            {
                var width = c.TableCellProperties?.TableCellWidth;
                return new W.GridColumn { Width = width?.Type?.Value == W.TableWidthUnitValues.Dxa ? width.Width.Value : ((int)share).ToString() };
            }));
            table.TableProperties.InsertAfterSelf(grid);
            paragraph = afterTable;
            table = null;
            Cell = null;
        }
    }
}
