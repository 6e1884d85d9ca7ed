using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework;
using RentaZo.DocConverterFramework.Sdk;
using ImportMetaData = RentaZo.DocConverterFramework.Sdk.ImportMetaData;
using MetaDataType = RentaZo.DocConverterFramework.Sdk.MetaDataType;
using Xunit;

namespace RentaZo.Tests
{
    public class Typo3ConverterTests
    {
        // The user picks the Typo3 filter for a localization export (.xml goes to the XML filter first): each record's text is
        // a row, its link an inline tag with its attributes, the head's settings no row; the export writes the translations.
        [Fact]
        public void ImportsRecordsAndExportsTranslation() => ProgramStart.InNewProgram(() =>
        {
            string xml = "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<TYPO3L10N>\n <head>\n  <t3_sourceLang>en</t3_sourceLang>\n  <t3_targetLang>de</t3_targetLang>\n </head>\n"
                + " <pageGrp id=\"1\" sourceUrl=\"http://localhost/index.php?id=1\">\n  <data table=\"pages\" elementUid=\"1\" key=\"pages:1:title\">Home</data>\n"
                + "  <data table=\"tt_content\" elementUid=\"3\" key=\"tt_content:3:bodytext\">Read the <a href=\"http://localhost/faq\" target=\"_blank\">FAQ</a></data>\n </pageGrp>\n</TYPO3L10N>\n";
            using (ImportTask task = ImportJob.Run(H3Filters.Write("export.xml", xml), out List<TranslationRowImpl> rows, t => t.ImportOptions.SetImportConfigAndMetaData(
                DocumentConverterFactory.GetConverterByFilterName(DocConverterNames.Typo3).GetDefaultConfiguration(), new ImportMetaData(MetaDataType.Custom), true)))
            {
                Assert.Equal(DocConverterNames.Typo3, task.ImportOptions.ImportConfig.ConverterName);
                Assert.Equal(new[] { "Home", "Read the FAQ" }, H3Filters.Sources(rows));
                XElement[] data = XDocument.Parse(H3Filters.Export(task, rows, "Startseite", "Lesen Sie die FAQ")).Descendants("data").ToArray();
                Assert.Equal(new[] { "Startseite", "Lesen Sie die FAQ" }, data.Select(d => d.Value));
                Assert.Equal("http://localhost/faq", data[1].Element("a").Attribute("href").Value);
            }
        });
    }
}
