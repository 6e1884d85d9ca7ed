using System;
using System.IO;
using System.Linq;
using RentaZo.DocConverterFramework;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverters.SDLXLIFF;
using RentaZo.TranslationEnvironment;
using Xunit;

namespace RentaZo.Tests
{
    public class ParagraphBasedConvertControllerTests
    {
        // The framework's controller takes a paragraph-based filter's sections (here each SDLXLIFF segment, kept as the filter
        // segmented it) as rows with their targets, the tags staying with their text.
        [Fact]
        public void ImportsFilterSectionsAsRows()
        {
            if (RentaZo.Languages.LangResMgr.Instance == null) new RentaZo.Languages.LangResMgr(false);
            DocumentConverterFactoryProvider.Instance = DocumentConverterFactory.DocConverterFactoryInstance;
            string dir = Path.Combine(Path.GetTempPath(), "pbc" + Guid.NewGuid());
            Directory.CreateDirectory(dir);
            string path = Path.Combine(dir, "doc.sdlxliff");
            File.WriteAllText(path, "<xliff version=\"1.2\" xmlns=\"urn:oasis:names:tc:xliff:document:1.2\"><file original=\"a.txt\" source-language=\"en-US\" target-language=\"de-DE\"><body>"
                + "<trans-unit id=\"t1\"><source>x</source><seg-source><mrk mtype=\"seg\" mid=\"1\">Hello <g id=\"1\">world</g>.</mrk> <mrk mtype=\"seg\" mid=\"2\">Bye.</mrk></seg-source>"
                + "<target><mrk mtype=\"seg\" mid=\"1\">Hallo Welt.</mrk></target></trans-unit></body></file></xliff>");
            var options = new ImportOptions(path, "ger");
            options.SetImportConfigAndMetaData(new SDLXLIFFConfig(), new ImportMetaData(MetaDataType.None));
            using (var task = new ImportTask("eng", options))
            {
                ConvertControllerFactory.CreateConvertController(task, new NonSegmentingSegmentationHandler(), new EmptyProgressContext(), null).ImportDocument();
                Assert.True(task.Status == ImportTask.ImportStatus.Successful, task.ImportError?.ToString());
                Assert.Equal(new[] { "Hello world.", "Bye." }, task.Content.Rows.Select(r => r.TranslationRow.Source.ToString()));
                Assert.Equal(2, task.Content.Rows[0].TranslationRow.Source.ITags.Length);
                Assert.Equal("Hallo Welt.", task.Content.Rows[0].TranslationRow.Target.ToString());
            }
        }
    }
}
