// Stand-in for Aspose.Words (not used: its package needs a paid licence key): only the members the program's files call.
using DocumentFormat.OpenXml;
using W = DocumentFormat.OpenXml.Wordprocessing;

namespace Aspose.Words.Tables
{
    public class Row : Node
    {
        internal Row(OpenXmlElement element, Document doc) : base(element, doc)
        {
        }

        /// <summary>The row's cells; cells merged across columns (w:gridSpan) count once.</summary>
        public NodeCollection<Cell> Cells => new NodeCollection<Cell>(Element.Elements<W.TableCell>(), Doc);

        public Cell FirstCell => Element.GetFirstChild<W.TableCell>() is W.TableCell cell ? new Cell(cell, Doc) : null;
    }
}
