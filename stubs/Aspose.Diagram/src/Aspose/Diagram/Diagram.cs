// Stand-in for Aspose.Diagram (not used: its package needs a paid licence key): only the members the program's files call.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Aspose.Diagram
{
    /// <summary>
    /// A Visio drawing read from a .vsdx package. Its pages, shapes, character rows, layers and
    /// comments can be read and changed, and the package saved again with the changes.
    /// </summary>
    public class Diagram
    {
        internal readonly Vsdx package;
        internal readonly List<string> fonts = new List<string>();
        internal readonly List<Shape> shapes = new List<Shape>();
        internal readonly List<Annotation> annotations = new List<Annotation>();
        private readonly Dictionary<string, XElement> styles = new Dictionary<string, XElement>();
        private readonly Dictionary<string, string> masters = new Dictionary<string, string>();

        public Diagram(Stream stream)
        {
            var data = new MemoryStream();
            stream.CopyTo(data);
            var bytes = data.ToArray();
            if (bytes.Length < 4 || bytes[0] != 'P' || bytes[1] != 'K')
                throw new NotSupportedException("Only Visio .vsdx packages can be read; this file is in another format (such as binary .vsd or .vdx).");
            package = new Vsdx(bytes);
            string document = package.RelatedByType("", "document")
                ?? throw new NotSupportedException("The package holds no Visio document.");
            var root = package.Part(document).Root;
            foreach (var face in root.Element(Vsdx.V + "FaceNames")?.Elements(Vsdx.V + "FaceName") ?? Enumerable.Empty<XElement>())
                fonts.Add((string)face.Attribute("NameU") ?? (string)face.Attribute("Name"));
            foreach (var style in root.Element(Vsdx.V + "StyleSheets")?.Elements(Vsdx.V + "StyleSheet") ?? Enumerable.Empty<XElement>())
                styles[(string)style.Attribute("ID") ?? ""] = style;
            string mastersPart = package.RelatedByType(document, "masters");
            foreach (var master in package.Part(mastersPart)?.Root.Elements(Vsdx.V + "Master") ?? Enumerable.Empty<XElement>())
                masters[(string)master.Attribute("ID") ?? ""] = package.RelatedById(mastersPart, (string)master.Element(Vsdx.V + "Rel")?.Attribute(Vsdx.R + "id"));
            var comments = package.Part(package.RelatedByType(document, "comments"));
            foreach (var entry in comments?.Root.Descendants(Vsdx.V + "CommentEntry") ?? Enumerable.Empty<XElement>())
                annotations.Add(new Annotation(entry));
            string pagesPart = package.RelatedByType(document, "pages");
            foreach (var page in package.Part(pagesPart)?.Root.Elements(Vsdx.V + "Page") ?? Enumerable.Empty<XElement>())
                Pages.Add(new Page(this, page, package.RelatedById(pagesPart, (string)page.Element(Vsdx.V + "Rel")?.Attribute(Vsdx.R + "id"))));
        }

        public PageCollection Pages { get; } = new PageCollection();

        /// <summary>Writes the drawing, with its changes, as a .vsdx-family package of the given kind.</summary>
        public void Save(Stream stream, SaveFileFormat format)
        {
            string type;
            switch (format)
            {
                case SaveFileFormat.VSDX: type = "drawing"; break;
                case SaveFileFormat.VSDM: type = "drawing.macroEnabled"; break;
                case SaveFileFormat.VSSX: type = "stencil"; break;
                case SaveFileFormat.VSSM: type = "stencil.macroEnabled"; break;
                case SaveFileFormat.VSTX: type = "template"; break;
                case SaveFileFormat.VSTM: type = "template.macroEnabled"; break;
                default: throw new NotSupportedException("Saving in the " + format + " format is not supported; only the .vsdx family can be written.");
            }
            foreach (var shape in shapes)
                shape.Sync();
            foreach (var annotation in annotations)
                annotation.Sync();
            var bytes = package.Save(type);
            stream.Write(bytes, 0, bytes.Length);
        }

        internal StyleSheet StyleSheet(string id)
        {
            return new StyleSheet(new CharCollection(id != null && styles.TryGetValue(id, out var style) ? style : null, fonts));
        }

        internal XElement MasterContents(string id)
        {
            return id != null && masters.TryGetValue(id, out var part) ? package.Part(part)?.Root : null;
        }
    }
}
