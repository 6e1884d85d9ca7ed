// Stand-in for Aspose.Words (not used: its package needs a paid licence key): only the members the program's files call.
using System.Linq;
using DocumentFormat.OpenXml;
using W = DocumentFormat.OpenXml.Wordprocessing;

namespace Aspose.Words
{
    public class Paragraph : Node
    {
        internal Paragraph(OpenXmlElement element, Document doc) : base(element, doc)
        {
        }

        /// <summary>The paragraph's runs, also those inside hyperlinks, fields or revision marks, but not those of text boxes within it.</summary>
        public NodeCollection<Run> Runs =>
            new NodeCollection<Run>(Element.Descendants<W.Run>().Where(r => r.Ancestors<W.Paragraph>().First() == Element), Doc);
    }
}
