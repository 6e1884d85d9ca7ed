using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using RentaZo.Common;
using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework;
using RentaZo.DocConverterFramework.Sdk;
using Xunit;

namespace RentaZo.Tests
{
    public class ImagesConverterTests
    {
        // The factory picks the image filter by the extension: the image is one locked row asking for its transcription,
        // and the export gives the image back (a translated image is set apart from the rows).
        [Fact]
        public void ImportsImageAsOneLockedRowAndExportsIt()
        {
            ProgramStart.InNewProgram(() =>
            {
                string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "img" + Guid.NewGuid())).FullName;
                string src = Path.Combine(dir, "scan.png");
                byte[] png = { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A, 1, 2, 3 };
                File.WriteAllBytes(src, png);
                using (ImportTask task = ImportJob.Run(src, out List<TranslationRowImpl> rows))
                {
                    Assert.Equal(RentaZoResourceManager.Instance.GetString("Project.ImageLocalization.TranscriptionNeeded"), Assert.Single(rows).Source.FinalView.PlainText);
                    // ExportJob's export info names no source file; the project's export controller sets it (the filter
                    // takes the stored original by its extension), so the step is written out here with it.
                    string outPath = Path.Combine(dir, "out.png");
                    var info = new DocumentExportInfo("scan.png", Guid.NewGuid(), Guid.NewGuid(), new LanguagePair("eng", "ger"),
                        new DocumentExportInfo.ExportAdditionalInfo(DocConverterFramework.Sdk.FontSubstitution.FontSubstitutionData.CreateEmptyData(),
                            DocumentExportInfo.CommentExportBehaviourInfo.DefaultCommentExportBehaviour, new DocumentComments(), DocumentExportInfo.TrackChangesExport.Accept))
                        { SourceFilePath = src };
                    var export = new ExportTask(new ReadOnlyRowCollection(rows), task.ImportOptions.ImportConfig.ConverterName,
                        outPath, task.StorageFolder, info, null, ExportUnfinishedDocumentOptions.NoChange());
                    new ExportWorker(export, new EmptyProgressContext()).Export();
                    Assert.True(export.Status == ExportTask.ExportStatus.Successful, export.ExportError?.ToString());
                    Assert.Equal(png, File.ReadAllBytes(outPath));
                }
            });
        }

        static void Entry(ZipArchive zip, string name, string text)
        {
            using (var w = new StreamWriter(zip.CreateEntry(name).Open(), new UTF8Encoding(false))) w.Write(text);
        }

        // The DOCX filter's examination takes the registered image filter's extensions for embedded images: a document
        // with two paragraphs goes through the examiner and the import worker.
        [Fact]
        public void DocxGoesThroughTheExaminer()
        {
            ProgramStart.InNewProgram(docx);
        }

        static void docx()
        {
            string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "img" + Guid.NewGuid())).FullName;
            string path = Path.Combine(dir, "doc.docx");
            using (var zip = ZipFile.Open(path, ZipArchiveMode.Create))
            {
                Entry(zip, "[Content_Types].xml", "<?xml version=\"1.0\" encoding=\"UTF-8\"?><Types xmlns=\"http://schemas.openxmlformats.org/package/2006/content-types\">"
                    + "<Default Extension=\"rels\" ContentType=\"application/vnd.openxmlformats-package.relationships+xml\"/><Default Extension=\"xml\" ContentType=\"application/xml\"/>"
                    + "<Override PartName=\"/word/document.xml\" ContentType=\"application/vnd.openxmlformats-officedocument.wordprocessingml.document.main+xml\"/></Types>");
                Entry(zip, "_rels/.rels", "<?xml version=\"1.0\" encoding=\"UTF-8\"?><Relationships xmlns=\"http://schemas.openxmlformats.org/package/2006/relationships\">"
                    + "<Relationship Id=\"rId1\" Type=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships/officeDocument\" Target=\"word/document.xml\"/></Relationships>");
                Entry(zip, "word/_rels/document.xml.rels", "<?xml version=\"1.0\" encoding=\"UTF-8\"?><Relationships xmlns=\"http://schemas.openxmlformats.org/package/2006/relationships\"/>");
                Entry(zip, "word/document.xml", "<?xml version=\"1.0\" encoding=\"UTF-8\"?><w:document xmlns:w=\"http://schemas.openxmlformats.org/wordprocessingml/2006/main\"><w:body>"
                    + "<w:p><w:r><w:t>Hello world.</w:t></w:r></w:p><w:p><w:r><w:t>Bye.</w:t></w:r></w:p></w:body></w:document>");
            }
            using (ImportTask task = ImportJob.Run(path, out List<TranslationRowImpl> rows))
                Assert.Equal(new[] { "Hello world.", "Bye." }, rows.Select(r => r.Source.FinalView.PlainText));
        }
    }
}
