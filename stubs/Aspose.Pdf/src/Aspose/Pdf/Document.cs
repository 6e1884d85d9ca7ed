// Stand-in for Aspose.Pdf (not used: its package needs a paid licence key): only the members the program's files call.
using System;
using System.IO;
using System.Linq;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using UglyToad.PdfPig;
using UglyToad.PdfPig.DocumentLayoutAnalysis.PageSegmenter;
using UglyToad.PdfPig.DocumentLayoutAnalysis.ReadingOrderDetector;
using UglyToad.PdfPig.DocumentLayoutAnalysis.WordExtractor;
using W = DocumentFormat.OpenXml.Wordprocessing;

namespace Aspose.Pdf
{
    /// <summary>
    /// A PDF document read with PdfPig. It saves back as the same PDF, or as a DOCX file holding
    /// the text of each page: one paragraph per text block, blocks in reading order.
    /// </summary>
    public class Document : IDisposable
    {
        private readonly byte[] bytes;
        private readonly PdfDocument pdf;

        public Document(Stream stream)
        {
            var copy = new MemoryStream();
            stream.CopyTo(copy);
            bytes = copy.ToArray();
            pdf = PdfDocument.Open(bytes);
        }

        public void Save(Stream outputStream) => outputStream.Write(bytes, 0, bytes.Length);

        public void Save(Stream outputStream, SaveOptions options)
        {
            if (!(options is DocSaveOptions docOptions))
                throw new NotSupportedException("Only saving as DOCX is supported.");
            var output = new MemoryStream();
            using (var docx = WordprocessingDocument.Create(output, WordprocessingDocumentType.Document))
            {
                var body = new W.Body();
                foreach (var page in pdf.GetPages())
                {
                    var blocks = DocstrumBoundingBoxes.Instance.GetBlocks(page.GetWords(NearestNeighbourWordExtractor.Instance).ToList());
                    foreach (var block in UnsupervisedReadingOrderDetector.Instance.Get(blocks.ToList()))
                    {
                        var paragraph = new W.Paragraph();
                        foreach (var line in block.TextLines.Select((l, i) => (l.Text, i)))
                        {
                            if (line.i > 0)
                                paragraph.Append(new W.Run(docOptions.AddReturnToLineEnd ? (OpenXmlElement)new W.Break() : new W.Text(" ") { Space = SpaceProcessingModeValues.Preserve }));
                            paragraph.Append(new W.Run(new W.Text(line.Text) { Space = SpaceProcessingModeValues.Preserve }));
                        }
                        body.Append(paragraph);
                    }
                }
                body.Append(new W.SectionProperties());
                var main = docx.AddMainDocumentPart();
                main.Document = new W.Document(body);
                // A styles part, as every Word document has one (the DOCX filter's export writes beside its relationships).
                main.AddNewPart<StyleDefinitionsPart>().Styles = new W.Styles();
            }
            output.WriteTo(outputStream);
        }

        public void Dispose() => pdf.Dispose();
    }
}
