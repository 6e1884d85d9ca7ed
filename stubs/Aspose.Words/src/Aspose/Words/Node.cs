// Stand-in for Aspose.Words (not used: its package needs a paid licence key): only the members the program's files call.
using DocumentFormat.OpenXml;
using Aspose.Words.Tables;
using M = DocumentFormat.OpenXml.Math;
using W = DocumentFormat.OpenXml.Wordprocessing;

namespace Aspose.Words
{
    /// <summary>A node of the document tree: a view of one Open XML element.</summary>
    public class Node
    {
        internal readonly OpenXmlElement Element;
        internal readonly Document Doc;

        internal Node(OpenXmlElement element, Document doc)
        {
            Element = element;
            Doc = doc;
        }

        public NodeType NodeType =>
            Element is W.Table ? NodeType.Table :
            Element is W.TableRow ? NodeType.Row :
            Element is W.TableCell ? NodeType.Cell :
            Element is W.Paragraph ? NodeType.Paragraph :
            Element is W.Run ? NodeType.Run : NodeType.OfficeMath;

        /// <summary>The nearest enclosing node (revision marks, hyperlinks and the like are not nodes); null at the top.</summary>
        public Node ParentNode => Nearest(Element.Parent, Doc);

        public string GetText() => Ox.Text(Element);

        /// <summary>Takes the node out of the document. While revisions are tracked a run is kept as deleted text instead.</summary>
        public void Remove()
        {
            if (Doc.TrackAuthor != null && Element is W.Run)
                Doc.MarkDeleted(Element);
            else
                Element.Remove();
        }

        internal static bool IsNode(OpenXmlElement e) =>
            e is W.Table || e is W.TableRow || e is W.TableCell || e is W.Paragraph || e is W.Run || e is M.OfficeMath || e is M.Paragraph;

        internal static Node Nearest(OpenXmlElement e, Document doc)
        {
            for (; e != null; e = e.Parent)
                if (IsNode(e))
                    return Wrap(e, doc);
            return null;
        }

        internal static Node Wrap(OpenXmlElement e, Document doc)
        {
            switch (e)
            {
                case W.Table _: return new Table(e, doc);
                case W.TableRow _: return new Row(e, doc);
                case W.TableCell _: return new Cell(e, doc);
                case W.Paragraph _: return new Paragraph(e, doc);
                case W.Run _: return new Run(e, doc);
                default: return new Node(e, doc);
            }
        }
    }
}
