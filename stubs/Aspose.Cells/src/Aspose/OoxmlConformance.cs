// Stand-in helper for the Aspose.Cells and Aspose.Slides stand-ins (shared by link): turns an
// OOXML package between its Transitional (ECMA-376) and Strict (ISO 29500) forms by mapping the
// namespaces and relationship types and setting the conformance attribute of the main part.
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace Aspose
{
    internal static class OoxmlConformance
    {
        private const string TransitionalRoot = "http://schemas.openxmlformats.org/";
        private const string StrictRoot = "http://purl.oclc.org/ooxml/";
        private const string TransitionalRel = TransitionalRoot + "officeDocument/2006/relationships";
        private const string StrictRel = StrictRoot + "officeDocument/relationships";

        // Transitional namespace tails (after the root) and their strict counterparts.
        private static readonly string[,] Namespaces =
        {
            { "spreadsheetml/2006/main", "spreadsheetml/main" },
            { "presentationml/2006/main", "presentationml/main" },
            { "wordprocessingml/2006/main", "wordprocessingml/main" },
            { "drawingml/2006/main", "drawingml/main" },
            { "drawingml/2006/chart", "drawingml/chart" },
            { "drawingml/2006/chartDrawing", "drawingml/chartDrawing" },
            { "drawingml/2006/diagram", "drawingml/diagram" },
            { "drawingml/2006/picture", "drawingml/picture" },
            { "drawingml/2006/lockedCanvas", "drawingml/lockedCanvas" },
            { "drawingml/2006/spreadsheetDrawing", "drawingml/spreadsheetDrawing" },
            { "drawingml/2006/wordprocessingDrawing", "drawingml/wordprocessingDrawing" },
            { "officeDocument/2006/sharedTypes", "officeDocument/sharedTypes" },
            { "officeDocument/2006/extended-properties", "officeDocument/extendedProperties" },
            { "officeDocument/2006/custom-properties", "officeDocument/customProperties" },
            { "officeDocument/2006/docPropsVTypes", "officeDocument/docPropsVTypes" },
            { "officeDocument/2006/math", "officeDocument/math" },
            { "officeDocument/2006/bibliography", "officeDocument/bibliography" },
            { "officeDocument/2006/customXml", "officeDocument/customXml" },
            { "schemaLibrary/2006/main", "schemaLibrary/main" },
        };

        private static readonly Regex QuotedUri = new Regex("(?<q>[\"'])(?<u>http://(schemas\\.openxmlformats\\.org|purl\\.oclc\\.org/ooxml)/[^\"']*)\\k<q>");

        /// <summary>True when the package's main part (the one named) carries conformance="strict".</summary>
        internal static bool IsStrict(byte[] package, string mainPart)
        {
            using (var zip = new ZipArchive(new MemoryStream(package), ZipArchiveMode.Read))
            {
                var entry = zip.GetEntry(mainPart);
                if (entry == null)
                    return false;
                using (var reader = new StreamReader(entry.Open()))
                    return Regex.IsMatch(reader.ReadToEnd(), "conformance\\s*=\\s*[\"']strict[\"']");
            }
        }

        /// <summary>Returns the package rewritten in the strict or the transitional form.</summary>
        internal static byte[] Convert(byte[] package, string mainPart, bool toStrict)
        {
            var output = new MemoryStream();
            using (var source = new ZipArchive(new MemoryStream(package), ZipArchiveMode.Read))
            using (var target = new ZipArchive(output, ZipArchiveMode.Create, true))
            {
                foreach (var entry in source.Entries)
                {
                    var copy = target.CreateEntry(entry.FullName);
                    using (var input = entry.Open())
                    using (var dest = copy.Open())
                    {
                        if (!entry.FullName.EndsWith(".xml", StringComparison.OrdinalIgnoreCase) &&
                            !entry.FullName.EndsWith(".rels", StringComparison.OrdinalIgnoreCase))
                        {
                            input.CopyTo(dest);
                            continue;
                        }
                        string xml;
                        using (var reader = new StreamReader(input, Encoding.UTF8, true))
                            xml = reader.ReadToEnd();
                        xml = QuotedUri.Replace(xml, m => m.Groups["q"].Value + MapUri(m.Groups["u"].Value, toStrict) + m.Groups["q"].Value);
                        if (string.Equals(entry.FullName, mainPart, StringComparison.OrdinalIgnoreCase))
                            xml = SetConformance(xml, toStrict);
                        var bytes = new UTF8Encoding(false).GetBytes(xml);
                        dest.Write(bytes, 0, bytes.Length);
                    }
                }
            }
            return output.ToArray();
        }

        private static string MapUri(string uri, bool toStrict)
        {
            string fromRoot = toStrict ? TransitionalRoot : StrictRoot;
            string toRoot = toStrict ? StrictRoot : TransitionalRoot;
            string fromRel = toStrict ? TransitionalRel : StrictRel;
            string toRel = toStrict ? StrictRel : TransitionalRel;
            for (int i = 0; i < Namespaces.GetLength(0); i++)
            {
                if (uri == fromRoot + Namespaces[i, toStrict ? 0 : 1])
                    return toRoot + Namespaces[i, toStrict ? 1 : 0];
            }
            if (uri == fromRel)
                return toRel;
            if (uri.StartsWith(fromRel + "/", StringComparison.Ordinal))
            {
                string type = uri.Substring(fromRel.Length + 1);
                if (toStrict)
                    type = type.Replace("extended-properties", "extendedProperties").Replace("custom-properties", "customProperties");
                else
                    type = type.Replace("extendedProperties", "extended-properties").Replace("customProperties", "custom-properties");
                return toRel + "/" + type;
            }
            return uri;
        }

        private static string SetConformance(string xml, bool toStrict)
        {
            xml = Regex.Replace(xml, "\\s+conformance\\s*=\\s*[\"'][^\"']*[\"']", "");
            if (!toStrict)
                return xml;
            // The attribute goes on the root element, the first element after the declaration.
            var root = Regex.Match(xml, "<(?![?!])[^\\s>/]+");
            return root.Success ? xml.Insert(root.Index + root.Length, " conformance=\"strict\"") : xml;
        }
    }
}
