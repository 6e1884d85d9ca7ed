using System.Collections.Generic;
using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework.Sdk;
using Xunit;

namespace RentaZo.Tests
{
    public class TXMLConverterTests
    {
        // The TXML filter picked by the factory for a .txml file: each segment's source is a row (its <ut> codes inline tags);
        // the export writes each translation into the segment's <target>, the codes copied from the source.
        [Fact]
        public void ImportsSegmentsAndExportsTargets() => ProgramStart.InNewProgram(() =>
        {
            string src = H3Filters.Write("doc.txml", "<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n<txml locale=\"en\" version=\"1.0\"><translatable blockId=\"1\">"
                + "<segment segmentId=\"1\"><source>Hello <ut x=\"1\" type=\"start\">&lt;b&gt;</ut>world<ut x=\"2\" type=\"end\">&lt;/b&gt;</ut></source></segment>"
                + "<segment segmentId=\"2\"><source>Goodbye</source></segment></translatable></txml>");
            using (ImportTask task = ImportJob.Run(src, out List<TranslationRowImpl> rows))
            {
                Assert.Equal(new[] { "Hello world", "Goodbye" }, H3Filters.Sources(rows));
                string back = H3Filters.Export(task, rows, "Hallo Welt", "Tschüss");
                Assert.Contains("</source><target>Hallo Welt<ut x=\"1\" type=\"start\">&lt;b&gt;</ut><ut x=\"2\" type=\"end\">&lt;/b&gt;</ut></target>", back);
                Assert.Contains("<source>Goodbye</source><target>Tschüss</target>", back);
            }
        });

        // An XML file that is no TXML document is refused.
        [Fact]
        public void RefusesOtherXml() => ProgramStart.InNewProgram(() =>
            Assert.Contains("not a TXML file", ImportJob.Refused(H3Filters.Write("doc.txml", "<doc><p>Hello</p></doc>")).Message));
    }
}
