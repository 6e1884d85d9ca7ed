/*
 * Reads and sets the alignment and style of the paragraph being built through the builder's
 * ParagraphFormat.
 */
using Aspose.Words;

namespace RentaZo.Project.ImportExport.TableDocx.Abstractions.Docx
{
    internal class Paragraph : IParagraph
    {
        private readonly global::Aspose.Words.DocumentBuilder _builder;

        public Paragraph(global::Aspose.Words.DocumentBuilder builder)
        {
            _builder = builder;
        }

        public ParagraphAlignment Alignment
        {
            get => _builder.ParagraphFormat.Alignment;
            set => _builder.ParagraphFormat.Alignment = value;
        }

        public string StyleName
        {
            get => _builder.ParagraphFormat.StyleName;
            // Assigning null falls back to the Normal style's name, so callers can clear a
            // language-specific style without knowing what Normal is called.
            set => _builder.ParagraphFormat.StyleName = value ?? _builder.Document.Styles[StyleIdentifier.Normal].Name;
        }
    }
}
