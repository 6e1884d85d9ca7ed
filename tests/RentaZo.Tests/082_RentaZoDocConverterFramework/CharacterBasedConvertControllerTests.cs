using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using RentaZo.TranslationEnvironment;
using RentaZo.DocConverterFramework;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverters.XLIFF;
using Xunit;

namespace RentaZo.Tests
{
    public class CharacterBasedConvertControllerTests
    {
        // Splits after each ". " of the section's plain text.
        class SentenceSplitter : ISegmentMatcher
        {
            readonly NonSegmentingSegmentationHandler ws = new NonSegmentingSegmentationHandler();
            public IList<int> GetSplitPositions(string text, bool source) =>
                Enumerable.Range(2, Math.Max(0, text.Length - 1)).Where(i => text.Substring(i - 2, 2) == ". ").ToList();
            public bool IsOnlyWhiteSpace(string input) => ws.IsOnlyWhiteSpace(input);
            public void WhiteSpaceCount(ref int start, ref int end, StringBuilder buffer) => ws.WhiteSpaceCount(ref start, ref end, buffer);
        }

        // The framework's controller reads a character-based filter's stream and cuts the section into rows where the
        // segmenter splits its plain text, the tags staying with their text.
        [Fact]
        public void ImportsRowsThroughTheFilter()
        {
            if (RentaZo.Languages.LangResMgr.Instance == null) new RentaZo.Languages.LangResMgr(false);
            DocumentConverterFactoryProvider.Instance = DocumentConverterFactory.DocConverterFactoryInstance;
            string dir = Path.Combine(Path.GetTempPath(), "cbc" + Guid.NewGuid());
            Directory.CreateDirectory(dir);
            string path = Path.Combine(dir, "doc.xlf");
            File.WriteAllText(path, "<xliff version=\"1.2\" xmlns=\"urn:oasis:names:tc:xliff:document:1.2\"><file original=\"a.txt\" source-language=\"en\" datatype=\"plaintext\"><body>"
                + "<trans-unit id=\"1\"><source><g id=\"1\">Hello</g> world. Bye.</source></trans-unit></body></file></xliff>");
            var options = new ImportOptions(path, "ger");
            options.SetImportConfigAndMetaData(new XLIFFConverterConfiguration(), new ImportMetaData(MetaDataType.None));
            using (var task = new ImportTask("eng", options))
            {
                new CharacterBasedConvertController(task, new SentenceSplitter(), new EmptyProgressContext()).ImportDocument();
                Assert.True(task.Status == ImportTask.ImportStatus.Successful, task.ImportError?.ToString());
                Assert.Equal(new[] { "Hello world.", "Bye." }, task.Content.Rows.Select(r => r.TranslationRow.Source.ToString()));
                Assert.Equal(2, task.Content.Rows[0].TranslationRow.Source.ITags.Length);
            }
        }
    }
}
