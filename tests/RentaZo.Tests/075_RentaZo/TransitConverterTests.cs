using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using ICSharpCode.SharpZipLib.Zip;
using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverters.StarTransit;
using Xunit;

namespace RentaZo.Tests
{
    public class TransitConverterTests
    {
        // A Transit NXT package (.ppf): the PRJ names the document and its languages (31753 English GB -> EN1,
        // 31751 German -> DE1), each language file holds the segments.
        static void WritePackage(string path, string target)
        {
            using (var zip = new ZipOutputStream(File.Create(path)))
            {
                void Put(string name, string text)
                {
                    zip.PutNextEntry(new ZipEntry(name));
                    byte[] b = Encoding.UTF8.GetBytes(text);
                    zip.Write(b, 0, b.Length);
                }
                Put("proj.prj", "[Languages]\r\nSourceLanguage=31753\r\nTargetLanguage=31751\r\n[Files]\r\nFile1=a|b|c|d|e|f|doc|doc.txt\r\n");
                Put("doc.EN1", Lang("Hello world", "Bye"));
                Put("doc.DE1", target);
            }
        }

        static string Lang(params string[] segs) =>
            "<?xml version=\"1.0\" encoding=\"utf-8\"?><Transit><Header><FFD GUID=\"{0}\"/></Header><Body>"
            + string.Concat(segs.Select((s, i) => "<Seg SegID=\"" + (i + 1) + "\" Data=\"\">" + s + "</Seg>")) + "</Body></Transit>";

        static string Text(SectionText t) => new string(t.Chars.Where(c => c.Char.HasValue).Select(c => c.Char.Value).ToArray());

        [Fact]
        public void ImportsPackageDocumentAndExportsTranslatedTargets()
        {
            if (RentaZo.Languages.LangResMgr.Instance == null) new RentaZo.Languages.LangResMgr(false);
            string dir = Path.Combine(Path.GetTempPath(), "transit" + Guid.NewGuid());
            string docs = Path.Combine(dir, "Documents"), skel = Path.Combine(docs, "doc");
            Directory.CreateDirectory(skel);
            string pkg = Path.Combine(dir, "pkg.ppf");
            WritePackage(pkg, Lang("", ""));
            // As 120's TransitPackageImportController keeps it for export.
            File.Copy(pkg, Path.Combine(docs, "transitproject.zip"));

            var conv = new TransitConverter();
            var config = (TransitConverterConfig)conv.GetDefaultConfiguration();
            string docPath = pkg + Path.DirectorySeparatorChar + "doc.txt";
            var result = conv.ImportDocument(new ParagraphBasedImportOptions(docPath, false, new SilentProgressContext(), skel, null, null, false,
                "eng", new[] { "ger" }, new List<string> { "ger" }), config);
            Assert.Equal(new[] { "Hello world", "Bye" }, result.Sections.Select(s => Text(s.Source)));

            string[] tr = { "Hallo Welt", "Tschüss" };
            for (int i = 0; i < 2; i++)
            {
                result.Sections[i].Target.Chars.Clear();
                foreach (char c in tr[i]) result.Sections[i].Target.Chars.Add(SectionChar.CreateChar(c));
            }
            string outPkg = Path.Combine(dir, "out", "ret.tpf");
            conv.ExportDocument(result.Sections, new ParagraphBasedDocumentExportInfo("doc.txt", Guid.NewGuid(), Guid.NewGuid(), new LanguagePair("eng", "ger"),
                outPkg + Path.DirectorySeparatorChar + "doc.txt", skel, docPath, "user", null, new SilentProgressContext(),
                new DocumentExportInfo.ExportAdditionalInfo(DocConverterFramework.Sdk.FontSubstitution.FontSubstitutionData.CreateEmptyData(),
                    DocumentExportInfo.CommentExportBehaviourInfo.DefaultCommentExportBehaviour, new DocumentComments(), DocumentExportInfo.TrackChangesExport.Accept), false), config);

            using (var zip = new ZipFile(outPkg))
            {
                var entry = zip.GetEntry("doc.DE1");
                Assert.NotNull(entry);
                var back = XDocument.Load(zip.GetInputStream(entry));
                Assert.Equal(tr, back.Descendants("Seg").Select(s => s.Value));
            }
        }

        [Fact]
        public void RefusesPackageWithoutPrjFile()
        {
            string dir = Path.Combine(Path.GetTempPath(), "transit" + Guid.NewGuid());
            Directory.CreateDirectory(dir);
            string pkg = Path.Combine(dir, "pkg.ppf");
            using (var zip = new ZipOutputStream(File.Create(pkg))) zip.PutNextEntry(new ZipEntry("doc.EN1"));
            var conv = new TransitConverter();
            var ex = Assert.Throws<Exception>(() => conv.ImportDocument(new ParagraphBasedImportOptions(pkg + Path.DirectorySeparatorChar + "doc.txt", false,
                new SilentProgressContext(), dir, null, null, false, "eng", new[] { "ger" }, new List<string> { "ger" }), (TransitConverterConfig)conv.GetDefaultConfiguration()));
            Assert.Equal("The Transit package is invalid, cannot find PRJ file.", Assert.IsType<TransitInvalidFileException>(ex.InnerException).Message);
        }
    }
}
