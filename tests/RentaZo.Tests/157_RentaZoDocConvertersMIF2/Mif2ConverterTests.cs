using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverters.MIF2;
using Xunit;

namespace RentaZo.Tests
{
    public class Mif2ConverterTests
    {
        // The MIF2 filter's first step, the MIF text read into XML: a String value closed on the same line as its
        // ParaLine ("<String `a'>>") ends the ParaLine there, so the next ParaLine stands beside it in the paragraph.
        [Fact]
        public void StringClosedWithItsParaLineOnOneLine_EndsTheParaLine()
        {
            string path = Path.Combine(Path.GetTempPath(), "mif2" + Guid.NewGuid().ToString("N") + ".mif");
            File.WriteAllText(path, "<MIFFile 8.00>\n<Para\n <ParaLine\n  <String `a'>>\n <ParaLine\n  <String `b'>\n >\n>\n");
            var xml = new StringBuilder();
            try
            {
                using (XmlWriter writer = XmlWriter.Create(xml))
                    new MifXmlConverter().ConvertMifToXml(path, writer, new MifElementStore());
            }
            finally
            {
                File.Delete(path);
            }
            XElement para = XDocument.Parse(xml.ToString()).Root.Element("Para");
            Assert.Equal(new[] { "ParaLine", "ParaLine" }, para.Elements().Select(e => e.Name.LocalName));
        }

        // A formula with eleven translatable strings: the export writes each string's translation in its place, the
        // eleventh (placeholder 10) too, whose placeholder begins with that of the second (placeholder 1).
        [Fact]
        public void MathWithElevenStrings_TakesEachTranslation()
        {
            string[] targets = { "null", "eins", "zwei", "drei", "vier", "fuenf", "sechs", "sieben", "acht", "neun", "zehn" };
            string fullForm = "list[" + string.Join(",", targets.Select((t, i) => "string[\"s" + i + "\"]")) + "]";
            MifMath math;
            using (XmlReader reader = XmlReader.Create(new StringReader("<Math><MathFullForm val='" + fullForm + "'/></Math>")))
            {
                reader.MoveToContent();
                math = MifMath.ReadElement(reader);
            }
            var store = new MifElementStore();
            var sections = new List<TranslatableSection>();
            for (int i = 0; i < targets.Length; i++)
            {
                var source = new SectionText();
                source.AppendString("s" + i);
                var target = new SectionText();
                target.AppendString(targets[i]);
                sections.Add(new TranslatableSection(source, target));
                store.AddSectionOrigin(new SectionOrigin { SectionNumber = i + 1, OriginGuid = math.Guid });
            }

            math.TranslateMathFullForm(sections, store);

            Assert.Equal("list[" + string.Join(",", targets.Select(t => "string[\"" + t + "\"]")) + "]",
                math.GetChildsValueWhenExists("MathFullForm", "val", "").First());
        }

        // An untranslated definition written back: a literal backslash before an "x" keeps its escape, while a "\xNN "
        // character code the import left as text keeps its single backslash.
        [Fact]
        public void DefinitionWrittenBack_KeepsLiteralBackslashBeforeX()
        {
            Assert.Equal(@"C:\\xyz", new WrappedStringBuilder(@"C:\xyz", true).ToStringWithoutUnnecessaryEscapes());
            Assert.Equal(@"a\x08 b", new WrappedStringBuilder(@"a\x08 b", true).ToStringWithoutUnnecessaryEscapes());
        }
    }
}
