/*
 * Wraps an Aspose.Words DocumentBuilder to expose document-level work: saving, Word compatibility,
 * custom properties, the default font and style creation. Every member reaches through
 * _builder.Document on each call, so it holds no state beyond the builder it shares with the other
 * wrappers.
 */
using Aspose.Words;
using Aspose.Words.Settings;

namespace RentaZo.Project.ImportExport.TableDocx.Abstractions.Docx
{
    using AsposeDocument = global::Aspose.Words.Document;

    internal class Document : IDocument
    {
        private readonly global::Aspose.Words.DocumentBuilder _builder;

        public Document(global::Aspose.Words.DocumentBuilder builder)
        {
            _builder = builder;
        }

        public void Save(string filePath) => _builder.Document.Save(filePath);

        public void OptimizeFor(MsWordVersion version) => _builder.Document.CompatibilityOptions.OptimizeFor(version);

        public void AddProperty(string key, string value) => _builder.Document.CustomDocumentProperties.Add(key, value);
        public void AddProperty(string key, bool value) => _builder.Document.CustomDocumentProperties.Add(key, value);

        /// <summary>
        /// Each read returns a new Font wrapper over the Normal style's own font, so changes made
        /// through it alter the Normal style itself.
        /// </summary>
        public IFont DefaultFont => new Font(_builder.Document.Styles[StyleIdentifier.Normal].Font);

        public Style CreateCharacterStyle(string name)
        {
            return _builder.Document.Styles.Add(StyleType.Character, name);
        }

        public Style CreateParagraphStyle(string name)
        {
            var style = _builder.Document.Styles.Add(StyleType.Paragraph, name);
            // Basing the new paragraph style on Normal lets it inherit whatever was set through
            // DefaultFont unless the style overrides it.
            style.BaseStyleName = _builder.Document.Styles[StyleIdentifier.Normal].Name;
            return style;
        }
    }
}
