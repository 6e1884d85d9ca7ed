// Stand-in for Aspose.Words (not used: its package needs a paid licence key): only the members the program's files call.
using System.Linq;
using DocumentFormat.OpenXml;
using W = DocumentFormat.OpenXml.Wordprocessing;

namespace Aspose.Words
{
    /// <summary>One tracked change: a revision mark element (w:ins, w:del, w:moveFrom, w:moveTo or a w:*PrChange).</summary>
    public class Revision
    {
        private const string WordNs = "http://schemas.openxmlformats.org/wordprocessingml/2006/main";
        private static readonly string[] Changes = { "rPrChange", "pPrChange", "sectPrChange", "tblPrChange", "trPrChange", "tcPrChange", "tblGridChange", "tblPrExChange", "numberingChange" };
        private static readonly string[] Kept = { "rPr", "sectPr", "ins", "del", "moveFrom", "moveTo", "cellIns", "cellDel", "cellMerge", "headerReference", "footerReference" };
        private static readonly string[] Leading = { "ins", "del", "moveFrom", "moveTo", "headerReference", "footerReference" };
        private readonly OpenXmlElement mark;
        private readonly Document doc;

        internal Revision(OpenXmlElement mark, Document doc)
        {
            this.mark = mark;
            this.doc = doc;
        }

        internal static bool IsMark(OpenXmlElement e) =>
            e.NamespaceUri == WordNs && (e.LocalName == "ins" || e.LocalName == "del" || e.LocalName == "moveFrom" || e.LocalName == "moveTo" || Changes.Contains(e.LocalName));

        internal bool Attached => mark.Ancestors<OpenXmlPartRootElement>().Any();

        public RevisionType RevisionType =>
            mark.LocalName == "ins" ? RevisionType.Insertion :
            mark.LocalName == "del" ? RevisionType.Deletion :
            mark.LocalName.StartsWith("move") ? RevisionType.Moving :
            mark.Ancestors<W.Styles>().Any() ? RevisionType.StyleDefinitionChange : RevisionType.FormatChange;

        /// <summary>The node the change belongs to: the (first) run inserted or deleted, or the run, paragraph, row... whose properties changed.</summary>
        public Node ParentNode =>
            Node.Nearest(mark.Parent != null && mark.Parent.LocalName.EndsWith("Pr") ? mark.Parent : mark.ChildElements.FirstOrDefault(Node.IsNode) ?? mark, doc);

        public void Accept() => Resolve(true);

        internal void Resolve(bool accept)
        {
            if (!Attached)
                return;
            string name = mark.LocalName;
            if (Changes.Contains(name))
            {
                if (!accept)
                    RestoreOldProperties();
            }
            else
            {
                bool inserted = name == "ins" || name == "moveTo";
                bool keep = accept == inserted;
                var owner = mark.Parent;
                if (owner is W.ParagraphMarkRunProperties || owner is W.TableRowProperties)
                {
                    // A paragraph mark or a whole row: removing it joins the paragraph to the next one, or drops the row.
                    if (!keep && owner is W.TableRowProperties)
                        owner.Parent.Remove();
                    else if (!keep)
                        JoinWithNext((W.Paragraph)owner.Parent.Parent);
                }
                else if (keep)
                {
                    foreach (var child in mark.ChildElements.ToList())
                    {
                        child.Remove();
                        mark.InsertBeforeSelf(child);
                        if (!inserted)
                            Undelete(child);
                    }
                }
            }
            mark.Remove();
        }

        private static void JoinWithNext(W.Paragraph paragraph)
        {
            if (!(paragraph.NextSibling() is W.Paragraph next))
                return;
            OpenXmlElement last = next.ParagraphProperties;
            foreach (var child in paragraph.ChildElements.Where(c => !(c is W.ParagraphProperties)).ToList())
            {
                child.Remove();
                if (last == null)
                    next.PrependChild(child);
                else
                    last.InsertAfterSelf(child);
                last = child;
            }
            paragraph.Remove();
        }

        private static void Undelete(OpenXmlElement element)
        {
            foreach (var text in element.Descendants<W.DeletedText>().ToList())
                text.Parent.ReplaceChild(new W.Text(text.Text) { Space = SpaceProcessingModeValues.Preserve }, text);
            foreach (var code in element.Descendants<W.DeletedFieldCode>().ToList())
                code.Parent.ReplaceChild(new W.FieldCode(code.Text) { Space = SpaceProcessingModeValues.Preserve }, code);
        }

        /// <summary>Puts back the properties recorded in a w:*PrChange in place of the current ones.</summary>
        private void RestoreOldProperties()
        {
            var owner = mark.Parent;
            foreach (var child in owner.ChildElements.Where(c => c != mark && !Kept.Contains(c.LocalName)).ToList())
                child.Remove();
            var lead = owner.ChildElements.TakeWhile(c => Leading.Contains(c.LocalName)).LastOrDefault();
            foreach (var old in (mark.FirstChild?.ChildElements ?? Enumerable.Empty<OpenXmlElement>()).Reverse().ToList())
            {
                var copy = old.CloneNode(true);
                if (lead == null)
                    owner.PrependChild(copy);
                else
                    lead.InsertAfterSelf(copy);
            }
        }
    }
}
