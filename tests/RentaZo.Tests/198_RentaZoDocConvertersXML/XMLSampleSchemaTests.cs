using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using RentaZo.DocConverters.XML;
using Xunit;

namespace RentaZo.Tests
{
    public class XMLSampleSchemaTests
    {
        const BindingFlags Internal = BindingFlags.Instance | BindingFlags.NonPublic;

        // Reads the tag lists of the configuration's sample DTD or XSD, as the settings screen does before populating.
        static void ReadTagLists(XmlFilterConfiguration_v2 cfg) =>
            typeof(XmlFilterConfiguration_v2).GetMethod("ReadTagLists", Internal).Invoke(cfg, new object[] { null });

        // The settings screen's Populate: reads the tag lists, then adds their tags (no namespace, no abbreviation).
        static void Populate(XmlFilterConfiguration_v2 cfg)
        {
            ReadTagLists(cfg);
            typeof(XmlFilterConfiguration_v2).GetMethod("PopulateHandledTagsFromSampleFiles", Internal).Invoke(cfg, new object[] { new Dictionary<string, string> { { "", "" } } });
        }

        static XmlFilterConfiguration_v2 NewConfiguration() => (XmlFilterConfiguration_v2)new XMLConverter().GetDefaultConfiguration();

        static string Write(string name, string text)
        {
            string dir = Path.Combine(Path.GetTempPath(), "xmls" + Guid.NewGuid());
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, name), text);
            return Path.Combine(dir, name);
        }

        static string Schema(string rootAttributes) => Write("doc.xsd",
            "<xs:schema xmlns:xs=\"http://www.w3.org/2001/XMLSchema\" " + rootAttributes + ">" +
            "<xs:element name=\"doc\"><xs:complexType><xs:attribute name=\"note\" type=\"xs:string\"/></xs:complexType></xs:element>" +
            "<xs:element name=\"p\" type=\"xs:string\"/></xs:schema>");

        // Ordinary schema root attributes, attributes of other namespaces, and a second prefix for the schema namespace, are
        // read past.
        [Theory]
        [InlineData("version=\"1.0\"")]
        [InlineData("id=\"doc\" finalDefault=\"extension\"")]
        [InlineData("xml:lang=\"en\"")]
        [InlineData("xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\"")]
        public void ReadsSampleSchemaIntoHandledTags(string rootAttributes)
        {
            var cfg = NewConfiguration();
            cfg.SampleXSDPath = Schema(rootAttributes);
            Populate(cfg);
            Assert.Contains("doc", cfg.GetTagNames());
            Assert.Contains("p", cfg.GetTagNames());
            Assert.Equal(new[] { "note" }, cfg.GetTag("doc").GetAttributeNames());
        }

        // Tag lists read from a sample DTD add nothing once the sample schema is switched to an XSD, and the other way.
        [Fact]
        public void SwitchedSampleSchemaDropsTheOtherKind()
        {
            string dtd = Write("doc.dtd", "<!ELEMENT old (#PCDATA)>\n<!ATTLIST old stale CDATA #IMPLIED>\n");
            var cfg = NewConfiguration();
            cfg.SampleDTDPath = dtd;
            ReadTagLists(cfg);
            cfg.SampleXSDPath = Schema("");
            Populate(cfg);
            Assert.Contains("doc", cfg.GetTagNames());
            Assert.DoesNotContain("old", cfg.GetTagNames());

            cfg = NewConfiguration();
            cfg.SampleXSDPath = Schema("");
            ReadTagLists(cfg);
            cfg.SampleDTDPath = dtd;
            Populate(cfg);
            Assert.Contains("old", cfg.GetTagNames());
            Assert.DoesNotContain("doc", cfg.GetTagNames());
        }

        // A sample DTD's attribute list reads on past an enumerated type with its default and a #FIXED value holding a space.
        [Fact]
        public void ReadsAttributesAfterEnumeratedTypeAndFixedValue()
        {
            var cfg = NewConfiguration();
            cfg.SampleDTDPath = Write("doc.dtd", "<!ELEMENT entry EMPTY>\n"
                + "<!ATTLIST entry rotate (0|1) '0' note CDATA #FIXED \"a b\" size CDATA #IMPLIED>\n<!ELEMENT other EMPTY>\n");
            Populate(cfg);
            Assert.Equal(new[] { "rotate", "note", "size" }, cfg.GetTag("entry").GetAttributeNames());
        }
    }
}
