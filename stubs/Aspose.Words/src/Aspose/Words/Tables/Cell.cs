// Stand-in for Aspose.Words (not used: its package needs a paid licence key): only the members the program's files call.
using DocumentFormat.OpenXml;
using W = DocumentFormat.OpenXml.Wordprocessing;

namespace Aspose.Words.Tables
{
    public class Cell : Node
    {
        internal Cell(OpenXmlElement element, Document doc) : base(element, doc)
        {
        }

        public NodeCollection<Paragraph> Paragraphs => new NodeCollection<Paragraph>(Element.Elements<W.Paragraph>(), Doc);
    }
}
