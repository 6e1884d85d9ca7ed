// Stand-in for Aspose.Diagram (not used: its package needs a paid licence key): only the members the program's files call.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Linq;

namespace Aspose.Diagram
{
    /// <summary>
    /// The parts of a .vsdx package (an OPC zip): XML parts are read on demand, followed through
    /// their relationships, and written back in place when the package is saved.
    /// </summary>
    internal class Vsdx
    {
        internal static readonly XNamespace V = "http://schemas.microsoft.com/office/visio/2012/main";
        internal static readonly XNamespace R = "http://schemas.openxmlformats.org/officeDocument/2006/relationships";
        private static readonly XNamespace Rels = "http://schemas.openxmlformats.org/package/2006/relationships";

        private readonly List<KeyValuePair<string, byte[]>> entries = new List<KeyValuePair<string, byte[]>>();
        private readonly Dictionary<string, XDocument> parts = new Dictionary<string, XDocument>(StringComparer.OrdinalIgnoreCase);

        internal Vsdx(byte[] package)
        {
            using (var zip = new ZipArchive(new MemoryStream(package), ZipArchiveMode.Read))
            {
                foreach (var entry in zip.Entries)
                {
                    var data = new MemoryStream();
                    using (var stream = entry.Open())
                        stream.CopyTo(data);
                    entries.Add(new KeyValuePair<string, byte[]>(entry.FullName, data.ToArray()));
                }
            }
        }

        internal XDocument Part(string name)
        {
            if (name == null)
                return null;
            if (!parts.TryGetValue(name, out var document))
            {
                var entry = entries.FirstOrDefault(e => string.Equals(e.Key, name, StringComparison.OrdinalIgnoreCase));
                if (entry.Value == null)
                    return null;
                using (var stream = new MemoryStream(entry.Value))
                    parts[name] = document = XDocument.Load(stream, LoadOptions.PreserveWhitespace);
            }
            return document;
        }

        /// <summary>The part that a relationship of the given part points to, by id or by type name.</summary>
        internal string Related(string part, Func<XElement, bool> match)
        {
            int slash = part.LastIndexOf('/');
            string folder = slash < 0 ? "" : part.Substring(0, slash + 1);
            var relationships = Part(folder + "_rels/" + part.Substring(slash + 1) + ".rels");
            var relationship = relationships?.Root.Elements(Rels + "Relationship").FirstOrDefault(match);
            if (relationship == null)
                return null;
            string target = (string)relationship.Attribute("Target");
            var path = new List<string>();
            foreach (var piece in (target.StartsWith("/") ? target.Substring(1) : folder + target).Split('/'))
            {
                if (piece == "..") path.RemoveAt(path.Count - 1);
                else if (piece != "." && piece != "") path.Add(piece);
            }
            return string.Join("/", path);
        }

        internal string RelatedById(string part, string id) => Related(part, r => (string)r.Attribute("Id") == id);

        internal string RelatedByType(string part, string type) => Related(part, r => ((string)r.Attribute("Type") ?? "").EndsWith("/" + type));

        /// <summary>The package with the parts read back in and the main part given the content type.</summary>
        internal byte[] Save(string mainType)
        {
            var output = new MemoryStream();
            using (var zip = new ZipArchive(output, ZipArchiveMode.Create, true))
            {
                foreach (var entry in entries)
                {
                    byte[] bytes = entry.Value;
                    if (parts.TryGetValue(entry.Key, out var document))
                    {
                        var data = new MemoryStream();
                        using (var writer = XmlWriter.Create(data, new XmlWriterSettings { Encoding = new UTF8Encoding(false) }))
                            document.Save(writer);
                        bytes = data.ToArray();
                    }
                    if (entry.Key == "[Content_Types].xml")
                    {
                        string types = Encoding.UTF8.GetString(bytes);
                        types = Regex.Replace(types, @"application/vnd\.ms-visio\.(drawing|stencil|template)(\.macroEnabled)?\.main\+xml", "application/vnd.ms-visio." + mainType + ".main+xml");
                        bytes = Encoding.UTF8.GetBytes(types);
                    }
                    using (var stream = zip.CreateEntry(entry.Key).Open())
                        stream.Write(bytes, 0, bytes.Length);
                }
            }
            return output.ToArray();
        }

        internal static IEnumerable<XElement> Section(XElement owner, string name) =>
            owner?.Elements(V + "Section").Where(s => (string)s.Attribute("N") == name).SelectMany(s => s.Elements(V + "Row")) ?? Enumerable.Empty<XElement>();

        internal static XElement Cell(XElement owner, string name) =>
            owner?.Elements(V + "Cell").FirstOrDefault(c => (string)c.Attribute("N") == name);

        internal static string CellV(XElement owner, string name) => (string)Cell(owner, name)?.Attribute("V");

        internal static BOOL Flag(string v) => v == "1" || string.Equals(v, "true", StringComparison.OrdinalIgnoreCase) ? BOOL.True
            : v == "0" || string.Equals(v, "false", StringComparison.OrdinalIgnoreCase) ? BOOL.False : BOOL.Undef;

        internal static string Flag(BOOL value) => value == BOOL.True ? "1" : value == BOOL.False ? "0" : null;
    }
}
