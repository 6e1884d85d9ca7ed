using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Xml.Linq;
using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework.Sdk;
using Xunit;

namespace RentaZo.Tests
{
    public class ODTConverterTests
    {
        static readonly XNamespace T = "urn:oasis:names:tc:opendocument:xmlns:text:1.0";
        const string Ns = "xmlns:office=\"urn:oasis:names:tc:opendocument:xmlns:office:1.0\" xmlns:style=\"urn:oasis:names:tc:opendocument:xmlns:style:1.0\" "
            + "xmlns:text=\"urn:oasis:names:tc:opendocument:xmlns:text:1.0\" xmlns:fo=\"urn:oasis:names:tc:opendocument:xmlns:xsl-fo-compatible:1.0\" office:version=\"1.2\"";

        static void Entry(ZipArchive zip, string name, string text)
        {
            using (var w = new StreamWriter(zip.CreateEntry(name).Open()))
                w.Write(text);
        }

        // A text document as a word processor writes it: two paragraphs, a bold span in the second. The ODT filter picked by
        // the factory for a .odt file makes each paragraph a row; the export writes the document's paragraphs with the
        // translations.
        [Fact]
        public void ImportsParagraphsAndExportsTranslation() => ProgramStart.InNewProgram(() =>
        {
            string src = H3Filters.Write("doc.odt", "");
            File.Delete(src);
            using (ZipArchive zip = ZipFile.Open(src, ZipArchiveMode.Create))
            {
                Entry(zip, "mimetype", "application/vnd.oasis.opendocument.text");
                Entry(zip, "META-INF/manifest.xml", "<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n<manifest:manifest xmlns:manifest=\"urn:oasis:names:tc:opendocument:xmlns:manifest:1.0\">"
                    + "<manifest:file-entry manifest:full-path=\"/\" manifest:media-type=\"application/vnd.oasis.opendocument.text\"/>"
                    + "<manifest:file-entry manifest:full-path=\"content.xml\" manifest:media-type=\"text/xml\"/>"
                    + "<manifest:file-entry manifest:full-path=\"styles.xml\" manifest:media-type=\"text/xml\"/></manifest:manifest>");
                Entry(zip, "styles.xml", "<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n<office:document-styles " + Ns + "><office:styles>"
                    + "<style:style style:name=\"Standard\" style:family=\"paragraph\"/></office:styles></office:document-styles>");
                Entry(zip, "content.xml", "<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n<office:document-content " + Ns + "><office:automatic-styles>"
                    + "<style:style style:name=\"T1\" style:family=\"text\"><style:text-properties fo:font-weight=\"bold\"/></style:style></office:automatic-styles>"
                    + "<office:body><office:text><text:p text:style-name=\"Standard\">Hello world</text:p>"
                    + "<text:p text:style-name=\"Standard\">Press <text:span text:style-name=\"T1\">OK</text:span> now</text:p></office:text></office:body></office:document-content>");
            }
            using (ImportTask task = ImportJob.Run(src, out List<TranslationRowImpl> rows))
            {
                Assert.Equal("RentaZo.DocConverters.ODT.ODTConverter", task.ImportOptions.ImportConfig.ConverterName);
                Assert.Equal(new[] { "Hello world", "Press OK now" }, H3Filters.Sources(rows));
                string outPath = Path.Combine(Path.GetDirectoryName(src), "out.odt");
                ExportJob.Run(task, new List<TranslationRowImpl> { ImportJob.Translated(rows[0], "Hallo Welt"),
                    ImportJob.Translated(rows[1], "Jetzt OK drücken") }, outPath, "doc.odt");
                using (ZipArchive zip = ZipFile.OpenRead(outPath))
                using (Stream content = zip.GetEntry("content.xml").Open())
                {
                    XElement[] paras = XDocument.Load(content).Descendants(T + "p").ToArray();
                    Assert.Equal(new[] { "Hallo Welt", "Jetzt OK drücken" }, paras.Select(p => p.Value));
                }
            }
        });

        // A document whose styles.xml carries an XML comment, as editors may leave one: the style pass of the import (header
        // and footer import is on by default) skips the comment as the content pass does, and the paragraph is imported.
        [Fact]
        public void ImportsDocumentWhoseStylesHoldAComment() => ProgramStart.InNewProgram(() =>
        {
            string src = H3Filters.Write("commented.odt", "");
            File.Delete(src);
            using (ZipArchive zip = ZipFile.Open(src, ZipArchiveMode.Create))
            {
                Entry(zip, "mimetype", "application/vnd.oasis.opendocument.text");
                Entry(zip, "styles.xml", "<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n<office:document-styles " + Ns + "><!-- default styles --><office:styles>"
                    + "<style:style style:name=\"Standard\" style:family=\"paragraph\"/></office:styles></office:document-styles>");
                Entry(zip, "content.xml", "<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n<office:document-content " + Ns + "><office:body><office:text>"
                    + "<text:p text:style-name=\"Standard\">Hello world</text:p></office:text></office:body></office:document-content>");
            }
            using (ImportTask task = ImportJob.Run(src, out List<TranslationRowImpl> rows))
                Assert.Equal(new[] { "Hello world" }, H3Filters.Sources(rows));
        });
    }
}
