using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using RentaZo.Common;
using RentaZo.CoreStructures;
using RentaZo.TranslationEnvironment;
using RentaZo.DocConverterFramework;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverters.ChainedConverter;
using RentaZo.DocConverters.XML;
using ImportMetaData = RentaZo.DocConverterFramework.Sdk.ImportMetaData;
using MetaDataType = RentaZo.DocConverterFramework.Sdk.MetaDataType;
using Segment = RentaZo.CoreStructures.Segment;
using Xunit;

namespace RentaZo.Tests
{
    public class ChainedImportExportTests
    {
        // An XLIFF whose units hold XML markup, read through a chain XLIFF -> XML: the framework's import worker hands each
        // unit's text to the XML filter, whose inline b tag comes out as the row's tags; the translated row goes back
        // through the export worker, both links, into the XLIFF.
        [Fact]
        public void ImportsThroughTheChainAndExportsTranslatedTarget()
        {
            ProgramStart.InNewProgram(() =>
            {
                // The program's start: language table, filter factory, container, and the version an export checks the
                // skeleton's minimum against (the activator gives it in the program; it is not set up here).
                if (RentaZo.Languages.LangResMgr.Instance == null) new RentaZo.Languages.LangResMgr(false);
                MinRequiredVersionCurrentVersionHelper.Init(new RentaZo.Activator.Common.RentaZoVersion(typeof(ChainedConverter).Assembly.GetName().Version));
                DocumentConverterFactoryProvider.Instance = DocumentConverterFactory.DocConverterFactoryInstance;
                if (MSDependencyContainer.Instance.ServiceProvider == null)
                    MSDependencyContainer.Instance.BuildContainer(new Microsoft.Extensions.DependencyInjection.ServiceCollection());
                string dir = Path.Combine(Path.GetTempPath(), "chain" + Guid.NewGuid());
                Directory.CreateDirectory(dir);
                string path = Path.Combine(dir, "doc.xlf");
                File.WriteAllText(path, "<xliff version=\"1.2\" xmlns=\"urn:oasis:names:tc:xliff:document:1.2\"><file original=\"a.txt\" source-language=\"en-US\" target-language=\"de-DE\" datatype=\"plaintext\"><body>"
                    + "<trans-unit id=\"1\"><source>&lt;p&gt;Good &lt;b&gt;day&lt;/b&gt;.&lt;/p&gt;</source></trans-unit></body></file></xliff>");

                // The chain as its settings build it: each link's filter from the factory, with its configuration.
                var chained = new ChainedConverter { Configuration = new ChainedConverterConfiguration() };
                var xliff = (ConverterBase)DocumentConverterFactoryProvider.Instance.GetConverterByFilterName("RentaZo.DocConverters.XLIFF.XLIFFConverter");
                xliff.Configuration = xliff.GetDefaultConfiguration();
                chained.AddDocumentConverter(null, xliff);
                var xml = (ConverterBase)DocumentConverterFactoryProvider.Instance.GetConverterByFilterName("RentaZo.DocConverters.XML.XMLConverter");
                var xmlConfig = (XmlFilterConfiguration_v2)xml.GetDefaultConfiguration();
                xmlConfig.AddHandledTag(new XmlTag_v2("b") { Inline = true });
                xml.Configuration = xmlConfig;
                chained.AddDocumentConverter(null, xml);

                var options = new ImportOptions(path, "ger");
                options.SetImportConfigAndMetaData(chained.Configuration, new ImportMetaData(MetaDataType.Default));
                var progress = new EmptyProgressContext();
                using (var task = new ImportTask("eng", options))
                {
                    new ImportWorker(new Dictionary<string, ISegmentMatcher> { { "ger", new NonSegmentingSegmentationHandler() } }, task).DoImport(progress);
                    Assert.True(task.Status == ImportTask.ImportStatus.Successful, task.ImportError?.ToString());
                    TranslationRowImpl row = Assert.Single(task.Content.Rows).TranslationRow;
                    Assert.Equal("Good day.", row.Source.FinalView.PlainText);
                    Assert.Equal(new[] { "b", "b" }, row.Source.ITags.Select(t => t.Name));

                    var translated = new TranslationRowImpl(row.Source, Translate(row.Source, new Dictionary<string, string> { { "Good ", "Guten " }, { "day", "Tag" }, { ".", "." } }),
                        row.Meta, new RowDecorationImpl());
                    string outPath = Path.Combine(dir, "out.xlf");
                    ExportJob.Run(task, new List<TranslationRowImpl> { translated }, outPath, "doc.xlf");

                    XNamespace x = "urn:oasis:names:tc:xliff:document:1.2";
                    Assert.Equal("<p>Guten <b>Tag</b>.</p>", XDocument.Load(outPath).Descendants(x + "target").Single().Value);
                }
            });
        }

        // The source's runs between tags replaced by their translations, the tags kept in place.
        static Segment Translate(Segment source, Dictionary<string, string> translations)
        {
            var sb = new SegmentBuilder();
            var run = new StringBuilder();
            int tag = 0;
            foreach (FormattedChar c in source.Text)
            {
                if (!c.IsMarker) { run.Append(c.CharValue); continue; }
                if (run.Length > 0) sb.AppendString(translations[run.ToString()]);
                run.Clear();
                if (c.IsInlineTag) sb.AppendInlineTag(source.ITags[tag++]);
                else sb.AppendStructuralTag();
            }
            if (run.Length > 0) sb.AppendString(translations[run.ToString()]);
            return sb.ToSegment();
        }
    }
}
