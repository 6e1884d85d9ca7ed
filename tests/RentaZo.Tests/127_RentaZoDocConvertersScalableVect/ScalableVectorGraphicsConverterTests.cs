using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework.Sdk;
using Xunit;

namespace RentaZo.Tests
{
    public class ScalableVectorGraphicsConverterTests
    {
        static readonly XNamespace S = "http://www.w3.org/2000/svg";

        // A drawing's text elements are rows (tspan inline with its position and style, the style sheet not translated); an Illustrator file's empty
        // private data block (the pgf element of its &ns_ai; namespace, only whitespace inside) is dropped before the import,
        // so the translated file has none.
        [Fact]
        public void ImportsTextAndExportsTranslatedDrawing() => ProgramStart.InNewProgram(RoundTrip);

        // A private data block with content is kept whole, its start tag too, and its text is a row of its own.
        [Fact]
        public void KeepsFilledPgfBlock() => ProgramStart.InNewProgram(() =>
        {
            string src = H3Filters.Write("doc.svg", "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<!DOCTYPE svg [<!ENTITY ns_ai \"http://ns.adobe.com/AdobeIllustrator/10.0/\">]>\n"
                + "<svg xmlns=\"http://www.w3.org/2000/svg\" xmlns:i=\"&ns_ai;\"><text x=\"1\">Hello</text><i:pgf id=\"adobe\">data</i:pgf></svg>");
            using (ImportTask task = ImportJob.Run(src, out List<TranslationRowImpl> rows))
            {
                Assert.Equal(new[] { "Hello", "data" }, rows.Select(r => r.Source.FinalView.PlainText));
                string outPath = Path.Combine(Path.GetDirectoryName(src), "out.svg");
                ExportJob.Run(task, rows.Select(r => ImportJob.Translated(r, r.Source.FinalView.PlainText)).ToList(), outPath, "doc.svg");
                Assert.Contains("<i:pgf id=\"adobe\">data</i:pgf>", File.ReadAllText(outPath));
            }
        });

        // A misspelt encoding in the XML declaration is refused, the error naming it.
        [Fact]
        public void RefusesUnknownEncoding() => ProgramStart.InNewProgram(() => Assert.Contains("'utf-9'", ImportJob.Refused(H3Filters.Write("doc.svg",
            "<?xml version=\"1.0\" encoding=\"utf-9\"?>\n<svg xmlns=\"http://www.w3.org/2000/svg\"><text>Hello</text></svg>")).Message));

        static void RoundTrip()
        {
            string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "svg" + Guid.NewGuid())).FullName;
            string src = Path.Combine(dir, "doc.svg");
            File.WriteAllText(src, "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<!DOCTYPE svg [<!ENTITY ns_ai \"http://ns.adobe.com/AdobeIllustrator/10.0/\">]>\n"
                + "<svg xmlns=\"http://www.w3.org/2000/svg\" xmlns:i=\"&ns_ai;\"><style>text { fill: red }</style>"
                + "<text x=\"1\">Hello</text><text y=\"2\">Good <tspan x=\"10\" dy=\"1.2em\" style=\"font-weight:bold\">night</tspan></text><i:pgf id=\"adobe\">\n  </i:pgf></svg>");
            using (ImportTask task = ImportJob.Run(src, out List<TranslationRowImpl> rows))
            {
                Assert.Equal("RentaZo.DocConverters.ScalableVectorGraphics.ScalableVectorGraphicsConverter", task.ImportOptions.ImportConfig.ConverterName);
                Assert.Equal(new[] { "Hello", "Good night" }, rows.Select(r => r.Source.FinalView.PlainText));
                string outPath = Path.Combine(dir, "out.svg");
                ExportJob.Run(task, new List<TranslationRowImpl> { ImportJob.Translated(rows[0], "Hallo"), ImportJob.Translated(rows[1], "Gute Nacht") }, outPath, "doc.svg");
                string back = File.ReadAllText(outPath);
                Assert.Contains(">Hallo</text>", back);
                Assert.Contains("Gute Nacht", back);
                Assert.Contains("<tspan x=\"10\" dy=\"1.2em\" style=\"font-weight:bold\"", back);
                Assert.Contains("text { fill: red }", back);
                Assert.DoesNotContain("pgf", back);
            }
        }
    }
}
