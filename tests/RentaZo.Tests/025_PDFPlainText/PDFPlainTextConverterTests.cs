using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using DocumentFormat.OpenXml.Packaging;
using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework.Sdk;
using UglyToad.PdfPig.Content;
using UglyToad.PdfPig.Fonts.Standard14Fonts;
using UglyToad.PdfPig.Writer;
using Xunit;

namespace RentaZo.Tests
{
    public class PDFPlainTextConverterTests
    {
        // A PDF of two pages, a paragraph on each.
        private static string Pdf()
        {
            var builder = new PdfDocumentBuilder();
            PdfDocumentBuilder.AddedFont font = builder.AddStandard14Font(Standard14Font.Helvetica);
            foreach (string text in new[] { "Hello world", "Goodbye" })
                builder.AddPage(PageSize.A4).AddText(text, 12, new UglyToad.PdfPig.Core.PdfPoint(72, 700), font);
            string path = H3Filters.Write("leaflet.pdf", "");
            File.WriteAllBytes(path, builder.Build());
            return path;
        }

        // The PDF filter picked by the factory for a .pdf file, with its default settings (the PDF laid out as a DOCX file,
        // on the Aspose.Pdf stand-in, and read by the DOCX filter): each paragraph is a row; the export writes a DOCX file
        // with the translations, the package's parts only (not the laid-out DOCX file the import kept beside them).
        [Fact]
        public void ImportsParagraphsAndExportsTranslatedDocx() => ProgramStart.InNewProgram(() =>
        {
            string src = Pdf();
            using (ImportTask task = ImportJob.Run(src, out List<TranslationRowImpl> rows))
            {
                Assert.Equal(new[] { "Hello world", "Goodbye" }, H3Filters.Sources(rows));
                string outPath = Path.Combine(Path.GetDirectoryName(src), "out.docx");
                ExportJob.Run(task, new List<TranslationRowImpl> { ImportJob.Translated(rows[0], "Hallo Welt"), ImportJob.Translated(rows[1], "Tschüss") },
                    outPath, "leaflet.pdf");
                using (var docx = WordprocessingDocument.Open(outPath, false))
                    Assert.Equal(new[] { "Hallo Welt", "Tschüss" },
                        docx.MainDocumentPart.Document.Body.Elements<DocumentFormat.OpenXml.Wordprocessing.Paragraph>().Select(p => p.InnerText).Where(t => t.Length > 0).ToArray());
                using (ZipArchive zip = ZipFile.OpenRead(outPath))
                    Assert.DoesNotContain(zip.Entries, e => e.FullName.EndsWith(".docx"));
            }
        });

        // A file with a .pdf name that holds no PDF is refused when it is converted.
        [Fact]
        public void RefusesFileThatIsNoPdf() => ProgramStart.InNewProgram(() =>
            Assert.Contains("version header", ImportJob.Refused(H3Filters.Write("leaflet.pdf", "Hello world\r\n")).Message));
    }
}
