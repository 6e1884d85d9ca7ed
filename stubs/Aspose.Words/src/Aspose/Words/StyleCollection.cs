// Stand-in for Aspose.Words (not used: its package needs a paid licence key): only the members the program's files call.
using System;
using System.Linq;
using DocumentFormat.OpenXml.Packaging;
using W = DocumentFormat.OpenXml.Wordprocessing;

namespace Aspose.Words
{
    /// <summary>The styles of the document's style part.</summary>
    public class StyleCollection
    {
        private readonly Document doc;
        private readonly W.Styles root;

        internal StyleCollection(Document doc)
        {
            this.doc = doc;
            var part = doc.Package.MainDocumentPart.StyleDefinitionsPart ?? doc.Package.MainDocumentPart.AddNewPart<StyleDefinitionsPart>();
            root = part.Styles ?? (part.Styles = new W.Styles());
        }

        /// <summary>The Normal style: the default paragraph style, added when the document has none.</summary>
        public Style this[StyleIdentifier sti] =>
            Wrap(root.Elements<W.Style>().FirstOrDefault(s => s.Type?.Value == W.StyleValues.Paragraph && s.Default?.Value == true) ?? root.Elements<W.Style>().FirstOrDefault(s => s.StyleId == "Normal"))
            ?? Add(W.StyleValues.Paragraph, "Normal", true);

        public Style Add(StyleType type, string name) =>
            Add(type == StyleType.Character ? W.StyleValues.Character : W.StyleValues.Paragraph, name, false);

        private Style Add(W.StyleValues type, string name, bool isDefault)
        {
            string id = new string(name.Where(char.IsLetterOrDigit).ToArray());
            for (int n = 1; ById(id) != null; n++)
                id = new string(name.Where(char.IsLetterOrDigit).ToArray()) + n;
            var style = new W.Style(new W.StyleName { Val = name }) { Type = type, StyleId = id };
            if (isDefault)
                style.Default = true;
            else
                style.CustomStyle = true;
            root.Append(style);
            return new Style(style, doc);
        }

        internal Style Find(string name) =>
            Wrap(root.Elements<W.Style>().FirstOrDefault(s => s.StyleName?.Val == name)) ?? throw new ArgumentException("The document has no style named " + name + ".");

        internal Style ById(string id) => id == null ? null : Wrap(root.Elements<W.Style>().FirstOrDefault(s => s.StyleId == id));

        /// <summary>The character style of that id, or the default character style.</summary>
        internal Style Character(string id) =>
            ById(id)
            ?? Wrap(root.Elements<W.Style>().FirstOrDefault(s => s.Type?.Value == W.StyleValues.Character && s.Default?.Value == true))
            ?? new Style(new W.Style(new W.StyleName { Val = "Default Paragraph Font" }), doc);

        private Style Wrap(W.Style style) => style == null ? null : new Style(style, doc);
    }
}
