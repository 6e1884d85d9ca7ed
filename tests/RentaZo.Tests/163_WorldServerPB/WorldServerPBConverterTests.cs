using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using RentaZo.Common;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverters.WorldServer.Common;
using RentaZo.DocConverters.WorldServerPB;
using RentaZo.Utils.Zip;
using Xunit;

namespace RentaZo.Tests
{
    public class WorldServerPBConverterTests
    {
        [Fact]
        public void ImportsPackageAndExportsTranslatedTargets()
        {
            string dir = Path.Combine(Path.GetTempPath(), "wspb" + Guid.NewGuid());
            Directory.CreateDirectory(Path.Combine(dir, "in"));
            File.WriteAllText(Path.Combine(dir, "in", "doc.sdlxliff"), "<xliff version=\"1.2\" xmlns=\"urn:oasis:names:tc:xliff:document:1.2\" xmlns:sdl=\"http://sdl.com/FileTypes/SdlXliff/1.0\">"
                + "<file original=\"a.txt\" source-language=\"en-US\" target-language=\"de-DE\"><body><trans-unit id=\"t1\"><source>Good day.</source><seg-source>"
                + "<mrk mtype=\"seg\" mid=\"1\">Good <g id=\"2\">day</g>.</mrk></seg-source></trans-unit></body></file></xliff>");
            string package = Path.Combine(dir, "doc.wsxz");
            ZipIOHelper.CompressDirectory(Path.Combine(dir, "in"), package);
            var config = new WorldServerPBConverterConfiguration();
            config.commonConfig.Zipped = true;
            config.commonConfig.SplitDocuments = DocumentSplitMode.DoNotSplit;
            config.commonConfig.FileInfo = new WorldServerFileInformation("doc.sdlxliff", 0, "doc.sdlxliff", true);
            var pbio = new ParagraphBasedImportOptions(package, false, new EmptyProgressContext(), Path.Combine(dir, "skel"), dir,
                new CommonStorage { Folder = Path.Combine(dir, "common") }, false, "eng", new[] { "ger" }, null);
            Directory.CreateDirectory(pbio.SkeletonStorageDir);

            var res = new WorldServerPBConverter().ImportDocument(pbio, config);

            TranslatableSection s = res.Sections.Single();
            Assert.Equal("Good {Open g}day{Close g}.", string.Concat(s.Source.Chars.Select(c => c.Char.HasValue ? c.Char.Value.ToString() : "{" + c.ITag.TagType + " " + c.ITag.Name + "}")));
            var target = new SectionText();
            target.AppendString("Guten ");
            target.AppendITag(s.Source.Chars[5].ITag);
            target.AppendString("Tag");
            target.AppendITag(s.Source.Chars[9].ITag);
            target.AppendString(".");
            string outPath = Path.Combine(dir, "out.sdlxliff");
            new WorldServerPBConverter().ExportDocument(new[] { new TranslatableSection(s.Source, target) }.ToList(), new ParagraphBasedDocumentExportInfo("doc.wsxz",
                Guid.NewGuid(), Guid.NewGuid(), new LanguagePair("eng", "ger"), outPath, pbio.SkeletonStorageDir, null, "u", null, new EmptyProgressContext(), null, false), config);

            XNamespace x = "urn:oasis:names:tc:xliff:document:1.2";
            XElement mrk = XDocument.Load(outPath).Descendants(x + "target").Single().Element(x + "mrk");
            Assert.Equal("Guten Tag.", mrk.Value);
            Assert.Equal("2", mrk.Element(x + "g").Attribute("id").Value);
        }
    }
}
