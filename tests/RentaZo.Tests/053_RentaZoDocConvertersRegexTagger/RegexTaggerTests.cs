using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverters.ChainedConverter;
using RentaZo.DocConverters.RegexTagger;
using ImportMetaData = RentaZo.DocConverterFramework.Sdk.ImportMetaData;
using MetaDataType = RentaZo.DocConverterFramework.Sdk.MetaDataType;
using Xunit;

namespace RentaZo.Tests
{
    public class RegexTaggerTests
    {
        // The chain as the cascading filter settings build it: the given links from the factory by name, the tagger's one rule
        // making each "{n}" a required tag.
        static void Chain(ImportTask task, params string[] links)
        {
            var chained = new ChainedConverter { Configuration = new ChainedConverterConfiguration() };
            foreach (string name in links)
            {
                var converter = (ConverterBase)DocumentConverterFactoryProvider.Instance.GetConverterByFilterName(name);
                converter.Configuration = converter.GetDefaultConfiguration();
                if (converter.Configuration is RegexFilterConfiguration tagger)
                    tagger.Rules.Add(new TaggerRule(new Regex(@"\{\d+\}"), InlineTagTypes.Empty, true, "$0"));
                chained.AddDocumentConverter(null, converter);
            }
            task.ImportOptions.SetImportConfigAndMetaData(chained.Configuration, new ImportMetaData(MetaDataType.Custom), true);
        }

        // An XML file through the chain XML -> regex tagger: the placeholders of each row are tags (their text in the tag);
        // the export writes the translations with the placeholders back.
        [Fact]
        public void TagsPlaceholdersAndExportsThem() => ProgramStart.InNewProgram(() =>
        {
            string src = H3Filters.Write("doc.xml", "<doc><p>Version {1}</p><p>Press {2}</p></doc>");
            using (ImportTask task = ImportJob.Run(src, out List<TranslationRowImpl> rows,
                t => Chain(t, "RentaZo.DocConverters.XML.XMLConverter", DocConverterNames.Regex)))
            {
                Assert.Equal(new[] { "Version ", "Press " }, H3Filters.Sources(rows));
                Assert.Equal(new[] { "{1}", "{2}" }, rows.Select(r => r.Source.ITags.Single(t => t.Name == "mq:rxt-req").GetAttr("val").ValueString));
                string back = H3Filters.Export(task, rows, "Fassung ", "Drücken Sie ");
                Assert.Contains("<p>Fassung {1}</p><p>Drücken Sie {2}</p>", back);
            }
        });

        // A tagger set before the filter that reads the file is refused: tagging links only end a chain.
        [Fact]
        public void RefusesTaggerBeforeFilter() => ProgramStart.InNewProgram(() =>
            Assert.Contains("Tagging configs are only allowed at the end",
                ImportJob.Refused(H3Filters.Write("doc.xml", "<doc><p>Version {1}</p></doc>"),
                    t => Chain(t, DocConverterNames.Regex, "RentaZo.DocConverters.XML.XMLConverter")).Message));
    }
}
