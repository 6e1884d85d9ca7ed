using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using RentaZo.TranslationEnvironment;
using RentaZo.DocConverterFramework;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverters.SDLXLIFF;
using Xunit;

namespace RentaZo.Tests
{
    public class ImportWorkerTests
    {
        // The framework's import path (worker -> interceptor -> implementation -> the filter's controller) gives the
        // document's segments as rows with their targets, and leaves the import metadata that the export reads back.
        [Fact]
        public void ImportsDocumentThroughTheWorker()
        {
            if (RentaZo.Languages.LangResMgr.Instance == null) new RentaZo.Languages.LangResMgr(false);
            DocumentConverterFactoryProvider.Instance = DocumentConverterFactory.DocConverterFactoryInstance;
            if (RentaZo.Common.MSDependencyContainer.Instance.ServiceProvider == null) // as the program builds it at start
                RentaZo.Common.MSDependencyContainer.Instance.BuildContainer(new Microsoft.Extensions.DependencyInjection.ServiceCollection());
            string path = Path.Combine(Path.GetTempPath(), "iw" + Guid.NewGuid(), "doc.sdlxliff");
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, "<xliff version=\"1.2\" xmlns=\"urn:oasis:names:tc:xliff:document:1.2\"><file original=\"a.txt\" source-language=\"en-US\" target-language=\"de-DE\"><body>"
                + "<trans-unit id=\"t1\"><source>x</source><seg-source><mrk mtype=\"seg\" mid=\"1\">Hello <g id=\"1\">world</g>.</mrk> <mrk mtype=\"seg\" mid=\"2\">Bye.</mrk></seg-source>"
                + "<target><mrk mtype=\"seg\" mid=\"1\">Hallo Welt.</mrk></target></trans-unit></body></file></xliff>");
            var options = new ImportOptions(path, "ger");
            options.SetImportConfigAndMetaData(new SDLXLIFFConfig(), new ImportMetaData(MetaDataType.Default));
            using (var task = new ImportTask("eng", options))
            {
                new ImportWorker(new Dictionary<string, ISegmentMatcher> { { "ger", new NonSegmentingSegmentationHandler() } }, task)
                    .DoImport(new EmptyProgressContext());
                Assert.True(task.Status == ImportTask.ImportStatus.Successful, task.ImportError?.ToString());
                Assert.Equal(new[] { "Hello world.", "Bye." }, task.Content.Rows.Select(r => r.TranslationRow.Source.FinalView.PlainText));
                Assert.Equal(new[] { "Hallo Welt.", "" }, task.Content.Rows.Select(r => r.TranslationRow.Target.FinalView.PlainText));
                Assert.True(ImportMetaData.TryLoadMetaData(Path.Combine(task.StorageFolder, "importmetadata.xml"), false, out ImportMetaData meta, out _));
                Assert.Equal(MetaDataType.Default, meta.Type);
            }
        }

        // A file no filter takes goes through both examinations as failed and the import worker leaves it: the import's
        // report names it with the error.
        [Fact]
        public void FileNoFilterTakesIsReported()
        {
            ProgramStart.InNewProgram(() =>
            {
                string path = Path.Combine(Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "iw" + Guid.NewGuid())).FullName, "notes.foo");
                File.WriteAllText(path, "Hello");
                ImportTask task = Assert.Single(ImportJob.RunAll(path));
                Assert.Equal(ImportTask.ImportStatus.Error, task.Status);
                Assert.Equal("No filter configuration for the file.", task.Report.Error.Message);
            });
        }

        // A packed bilingual document (.mqxlz) whose embedded skeleton puts the header's tool past the first 64 KB of the
        // XLIFF is still recognized as the program's own bilingual document.
        [Fact]
        public void RecognizesPackedBilingualDocumentWithLargeSkeleton()
        {
            string path = Path.Combine(Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "iw" + Guid.NewGuid())).FullName, "doc.mqxlz");
            using (ZipArchive zip = ZipFile.Open(path, ZipArchiveMode.Create))
            using (var writer = new StreamWriter(zip.CreateEntry("doc.mqxliff").Open()))
                writer.Write("<xliff version=\"1.2\" xmlns=\"urn:oasis:names:tc:xliff:document:1.2\" xmlns:mq=\"MQXliff\"><file original=\"a.txt\"><header>"
                    + "<skl><internal-file>" + new string('A', 100000) + "</internal-file></skl><tool tool-id=\"MQ\" tool-name=\"RentaZo\" tool-company=\"Bridarix\"/>"
                    + "<mq:docinformation mq:docname=\"a.txt\"/></header><body/></file></xliff>");
            Assert.Equal(BilingualXliffImporter.BilingXliffOrigin.RentaZoBiling, BilingualXliffImporter.VerifyOrigin(path, ".mqxlz", out var info));
            Assert.Equal("a.txt", info.DocumentName);
        }
    }
}
