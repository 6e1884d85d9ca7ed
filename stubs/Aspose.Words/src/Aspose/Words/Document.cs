// Stand-in for Aspose.Words (not used: its package needs a paid licence key): only the members the program's files call.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using Aspose.Words.Properties;
using Aspose.Words.Saving;
using Aspose.Words.Settings;
using W = DocumentFormat.OpenXml.Wordprocessing;

namespace Aspose.Words
{
    /// <summary>
    /// A Word document held in memory as an Open XML package. Only Office Open XML files (DOCX,
    /// DOCM, DOTX, DOTM) load; binary .doc and OpenDocument files are refused with
    /// NotSupportedException. An RTF file loads only to be saved as RTF again: it is kept as read and written back
    /// unchanged (the Word filter turns every .doc/.rtf into RTF before it reads it).
    /// </summary>
    public class Document
    {
        private readonly MemoryStream buffer = new MemoryStream();
        internal readonly WordprocessingDocument Package;
        private List<OpenXmlElement> marks;
        private int lastRevisionId;
        internal string TrackAuthor;
        internal DateTime TrackDate;
        private readonly byte[] rtf;

        /// <summary>A blank document: one empty paragraph on an A4 page, with a Normal style.</summary>
        public Document()
        {
            Package = WordprocessingDocument.Create(buffer, WordprocessingDocumentType.Document);
            Package.AddMainDocumentPart().Document = new W.Document(new W.Body(new W.Paragraph(), new W.SectionProperties(
                new W.PageSize { Width = 11906, Height = 16838 },
                new W.PageMargin { Top = 1440, Right = 1440, Bottom = 1440, Left = 1440, Header = 720, Footer = 720, Gutter = 0 })));
            _ = Styles[StyleIdentifier.Normal];
        }

        public Document(string fileName) : this(File.ReadAllBytes(fileName))
        {
        }

        public Document(Stream stream) : this(ReadAll(stream))
        {
        }

        private Document(byte[] bytes)
        {
            string kind = bytes.Length < 8 ? "This" :
                bytes[0] == 0xD0 && bytes[1] == 0xCF && bytes[2] == 0x11 && bytes[3] == 0xE0 ? "A binary Word (.doc)" :
                Encoding.ASCII.GetString(bytes, 0, 5) == "{\\rtf" ? "An RTF" :
                bytes.Length > 38 && Encoding.ASCII.GetString(bytes, 30, 8) == "mimetype" ? "An OpenDocument" :
                bytes[0] == (byte)'P' && bytes[1] == (byte)'K' ? null : "This";
            if (kind == "An RTF")
            {
                rtf = bytes;
                return;
            }
            if (kind != null)
                throw new NotSupportedException(kind + " file cannot be loaded: only Office Open XML Word documents (DOCX) are supported.");
            buffer.Write(bytes, 0, bytes.Length);
            Package = WordprocessingDocument.Open(buffer, true);
        }

        private static byte[] ReadAll(Stream stream)
        {
            var copy = new MemoryStream();
            stream.CopyTo(copy);
            return copy.ToArray();
        }

        internal MainDocumentPart Main => Package.MainDocumentPart;

        // An RTF kept as read holds no macro project.
        public bool HasMacros => rtf == null && Main.VbaProjectPart != null;

        public bool HasRevisions => Revisions.Count > 0;

        public RevisionCollection Revisions => new RevisionCollection(this);

        public CustomDocumentProperties CustomDocumentProperties => new CustomDocumentProperties(Package);

        public StyleCollection Styles => new StyleCollection(this);

        public CompatibilityOptions CompatibilityOptions => new CompatibilityOptions(Main);

        /// <summary>Nodes of that type in the main text: all of them (isDeep) or the body's own children.</summary>
        public NodeCollection<Node> GetChildNodes(NodeType nodeType, bool isDeep)
        {
            var body = Main.Document.Body;
            return new NodeCollection<Node>((isDeep ? body.Descendants() : body.ChildElements).Where(e => Node.IsNode(e) && Node.Wrap(e, this).NodeType == nodeType), this);
        }

        public void AcceptAllRevisions() => Revisions.AcceptAll();

        /// <summary>Joins neighbouring runs whose formatting is the same and that hold only text, tabs and breaks.</summary>
        public void JoinRunsWithSameFormatting()
        {
            foreach (var run in Roots(false).SelectMany(r => r.Descendants<W.Run>()).ToList())
            {
                if (!(run.PreviousSibling() is W.Run prev) || !Plain(prev) || !Plain(run) || Format(prev) != Format(run))
                    continue;
                foreach (var child in run.ChildElements.Where(c => !(c is W.RunProperties)).ToList())
                {
                    child.Remove();
                    if (child is W.Text text && prev.LastChild is W.Text last)
                    {
                        last.Text += text.Text;
                        last.Space = SpaceProcessingModeValues.Preserve;
                    }
                    else
                        prev.Append(child);
                }
                run.Remove();
            }
        }

        private static bool Plain(W.Run run) => run.ChildElements.All(c => c is W.RunProperties || c is W.Text || c is W.TabChar || c is W.Break);

        private static string Format(W.Run run) => run.RunProperties == null || !run.RunProperties.HasChildren ? string.Empty : run.RunProperties.OuterXml;

        /// <summary>From now on text the builder writes is marked as inserted, and runs removed are marked as deleted.</summary>
        public void StartTrackRevisions(string author, DateTime dateTime)
        {
            TrackAuthor = author ?? string.Empty;
            TrackDate = dateTime.AddTicks(-(dateTime.Ticks % TimeSpan.TicksPerSecond));
        }

        public void StopTrackRevisions() => TrackAuthor = null;

        /// <summary>
        /// Fields cannot be recalculated here; the document is set to have Word update its fields
        /// when it is next opened.
        /// </summary>
        public void UpdateFields() => Ox.Set(Settings(Main), new W.UpdateFieldsOnOpen { Val = true });

        public void Save(string fileName) => Save(fileName, FileFormatUtil.ExtensionToSaveFormat(Path.GetExtension(fileName)));

        public void Save(string fileName, SaveFormat saveFormat) => File.WriteAllBytes(fileName, Write(saveFormat, null));

        public void Save(string fileName, SaveOptions saveOptions) => File.WriteAllBytes(fileName, Write(saveOptions.Format, saveOptions));

        public void Save(Stream stream, SaveFormat saveFormat)
        {
            byte[] bytes = Write(saveFormat, null);
            stream.Write(bytes, 0, bytes.Length);
        }

        public void Save(Stream stream, SaveOptions saveOptions)
        {
            byte[] bytes = Write(saveOptions.Format, saveOptions);
            stream.Write(bytes, 0, bytes.Length);
        }

        private byte[] Write(SaveFormat format, SaveOptions options)
        {
            if (rtf != null)
                return format == SaveFormat.Rtf ? rtf : throw new NotSupportedException("An RTF file can only be saved as RTF again.");
            if (format == SaveFormat.Html)
                return HtmlWriter.Write(this, options as HtmlSaveOptions);
            var type = format == SaveFormat.Docx ? WordprocessingDocumentType.Document :
                format == SaveFormat.Docm ? WordprocessingDocumentType.MacroEnabledDocument :
                format == SaveFormat.Dotx ? WordprocessingDocumentType.Template :
                format == SaveFormat.Dotm ? WordprocessingDocumentType.MacroEnabledTemplate :
                throw new NotSupportedException("Saving as " + format + " is not supported: only DOCX, DOCM, DOTX, DOTM and HTML can be written.");
            if ((options as OoxmlSaveOptions)?.Compliance == OoxmlCompliance.Iso29500_2008_Strict)
                throw new NotSupportedException("Saving in the ISO/IEC 29500 Strict flavour is not supported: only transitional (ECMA-376) documents can be written.");
            if (Package.StrictRelationshipFound)
            {
                // Strict parts are read in transitional form; loading every part makes them all written that way.
                foreach (var part in Package.GetAllParts())
                    _ = part.RootElement;
            }
            var output = new MemoryStream();
            using (var copy = Package.Clone(output, true))
            {
                if (copy.DocumentType != type)
                    copy.ChangeDocumentType(type);
                if ((type == WordprocessingDocumentType.Document || type == WordprocessingDocumentType.Template) && copy.MainDocumentPart.VbaProjectPart != null)
                    copy.MainDocumentPart.DeletePart(copy.MainDocumentPart.VbaProjectPart);
            }
            return output.ToArray();
        }

        /// <summary>The parts that hold text (and, for revisions, the style part).</summary>
        internal IEnumerable<OpenXmlPartRootElement> Roots(bool withStyles)
        {
            yield return Main.Document;
            foreach (var part in Main.HeaderParts)
                yield return part.Header;
            foreach (var part in Main.FooterParts)
                yield return part.Footer;
            if (Main.FootnotesPart != null)
                yield return Main.FootnotesPart.Footnotes;
            if (Main.EndnotesPart != null)
                yield return Main.EndnotesPart.Endnotes;
            if (Main.WordprocessingCommentsPart != null)
                yield return Main.WordprocessingCommentsPart.Comments;
            if (withStyles && Main.StyleDefinitionsPart?.Styles != null)
                yield return Main.StyleDefinitionsPart.Styles;
        }

        /// <summary>The revision marks of the document, found once and then kept up to date by this stand-in.</summary>
        internal List<OpenXmlElement> Marks => marks ?? (marks = Roots(true).SelectMany(r => r.Descendants()).Where(Revision.IsMark).ToList());

        /// <summary>Wraps an element in a revision mark (w:ins or w:del) of the tracking author.</summary>
        internal void Mark(OpenXmlElement element, W.RunTrackChangeType mark)
        {
            if (lastRevisionId == 0)
                lastRevisionId = Marks.Select(m => int.TryParse(m.GetAttributes().FirstOrDefault(a => a.LocalName == "id").Value, out int id) ? id : 0).DefaultIfEmpty(0).Max();
            mark.Id = (++lastRevisionId).ToString();
            mark.Author = TrackAuthor;
            mark.Date = TrackDate;
            element.InsertBeforeSelf(mark);
            element.Remove();
            mark.Append(element);
            Marks.Add(mark);
        }

        internal void MarkDeleted(OpenXmlElement run)
        {
            foreach (var text in run.Elements<W.Text>().ToList())
                text.Parent.ReplaceChild(new W.DeletedText(text.Text) { Space = SpaceProcessingModeValues.Preserve }, text);
            Mark(run, new W.DeletedRun());
        }

        internal static W.Settings Settings(MainDocumentPart main)
        {
            var part = main.DocumentSettingsPart ?? main.AddNewPart<DocumentSettingsPart>();
            return part.Settings ?? (part.Settings = new W.Settings());
        }

        internal static string Hex(Color color) => (color.ToArgb() & 0xFFFFFF).ToString("X6");
    }
}
