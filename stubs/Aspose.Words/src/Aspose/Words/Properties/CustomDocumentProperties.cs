// Stand-in for Aspose.Words (not used: its package needs a paid licence key): only the members the program's files call.
using System;
using System.Linq;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using CP = DocumentFormat.OpenXml.CustomProperties;
using VT = DocumentFormat.OpenXml.VariantTypes;

namespace Aspose.Words.Properties
{
    /// <summary>The document's custom properties (docProps/custom.xml).</summary>
    public class CustomDocumentProperties
    {
        private readonly WordprocessingDocument package;

        internal CustomDocumentProperties(WordprocessingDocument package)
        {
            this.package = package;
        }

        /// <summary>The property of that name (in any case), or null.</summary>
        public DocumentProperty this[string name] =>
            package.CustomFilePropertiesPart?.Properties?.Elements<CP.CustomDocumentProperty>()
                .Where(p => string.Equals(p.Name, name, StringComparison.OrdinalIgnoreCase))
                .Select(p => new DocumentProperty(p)).FirstOrDefault();

        public bool Contains(string name) => this[name] != null;

        public void Add(string name, string value) => Add(name, new VT.VTLPWSTR(value));

        public void Add(string name, bool value) => Add(name, new VT.VTBool(value ? "true" : "false"));

        private void Add(string name, OpenXmlElement value)
        {
            var part = package.CustomFilePropertiesPart ?? package.AddCustomFilePropertiesPart();
            var root = part.Properties ?? (part.Properties = new CP.Properties());
            int id = root.Elements<CP.CustomDocumentProperty>().Select(p => p.PropertyId?.Value ?? 1).DefaultIfEmpty(1).Max() + 1;
            root.Append(new CP.CustomDocumentProperty(value) { FormatId = "{D5CDD505-2E9C-101B-9397-08002B2CF9AE}", PropertyId = id, Name = name });
        }
    }
}
