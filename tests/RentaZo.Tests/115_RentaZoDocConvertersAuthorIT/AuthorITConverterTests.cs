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
    public class AuthorITConverterTests
    {
        // The user picks the AuthorIT filter for an exported project (.xml goes to the XML filter first): the topic's
        // description and paragraph are rows, a styled span an inline tag with its attribute, the object's record no row; the
        // export writes the translations.
        [Fact]
        public void ImportsTopicAndExportsTranslation() => ProgramStart.InNewProgram(() =>
        {
            string xml = "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<AuthorIT>\n <Objects>\n  <Topic>\n   <Object>\n    <GUID>5f1c0a9e-0000-4000-8000-000000000001</GUID>\n"
                + "    <ID>101</ID>\n    <Description>Getting started</Description>\n    <CreatedBy>ann</CreatedBy>\n   </Object>\n"
                + "   <Text><p style=\"Body Text\">Press <span style=\"Bold\">OK</span></p></Text>\n  </Topic>\n </Objects>\n</AuthorIT>\n";
            using (ImportTask task = ImportJob.Run(H3Filters.Write("project.xml", xml), out List<TranslationRowImpl> rows, t => t.ImportOptions.SetImportConfigAndMetaData(
                DocumentConverterFactory.GetConverterByFilterName(DocConverterNames.AuthorIT).GetDefaultConfiguration(), new ImportMetaData(MetaDataType.Custom), true)))
            {
                Assert.Equal(DocConverterNames.AuthorIT, task.ImportOptions.ImportConfig.ConverterName);
                Assert.Equal(new[] { "Getting started", "Press OK" }, H3Filters.Sources(rows));
                XDocument back = XDocument.Parse(H3Filters.Export(task, rows, "Erste Schritte", "Drücken Sie OK"));
                Assert.Equal("Erste Schritte", back.Descendants("Description").Single().Value);
                Assert.Equal("Drücken Sie OK", back.Descendants("p").Single().Value);
                Assert.Equal("Bold", back.Descendants("span").Single().Attribute("style").Value);
                Assert.Equal("101", back.Descendants("ID").Single().Value);
            }
        });
    }
}
