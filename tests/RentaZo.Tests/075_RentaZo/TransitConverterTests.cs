using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Xml.Linq;
using ICSharpCode.SharpZipLib.Zip;
using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.Project;
using Xunit;
using ImportMetaData = RentaZo.DocConverterFramework.Sdk.ImportMetaData;
using MetaDataType = RentaZo.DocConverterFramework.Sdk.MetaDataType;

namespace RentaZo.Tests
{
    public class TransitConverterTests
    {
        // A Transit NXT package (.ppf): the PRJ names the document and its languages by Transit's own language ids (31753
        // English, whose language files end in .EN1; 31751 German, .DE1), each language file holds the segments.
        static void WritePackage(string path, bool withPrj)
        {
            using (var zip = new ZipOutputStream(File.Create(path)))
            {
                void Put(string name, string text)
                {
                    zip.PutNextEntry(new ZipEntry(name));
                    byte[] b = Encoding.UTF8.GetBytes(text);
                    zip.Write(b, 0, b.Length);
                }
                if (withPrj)
                    Put("proj.prj", "[Languages]\r\nSourceLanguage=31753\r\nTargetLanguage=31751\r\n[Files]\r\nFile1=a|b|c|d|e|f|doc|doc.txt\r\n");
                Put("doc.EN1", Lang("Hello world", "Bye"));
                Put("doc.DE1", Lang("", ""));
            }
        }

        static string Lang(params string[] segs) =>
            "<?xml version=\"1.0\" encoding=\"utf-8\"?><Transit><Header><FFD GUID=\"{0}\"/></Header><Body>"
            + string.Concat(segs.Select((s, i) => "<Seg SegID=\"" + (i + 1) + "\" Data=\"\">" + s + "</Seg>")) + "</Body></Transit>";

        static Segment Text(string s)
        {
            var sb = new SegmentBuilder();
            sb.AppendString(s);
            return sb.ToSegment();
        }

        // A package opened as the program opens it (FileOpenHandler: the package import controller reads the PRJ, the new
        // project wizard takes the filter's default configuration from the factory and inherits the global settings, then the
        // controller's job feeds the package's documents to the import worker and stores them in the project); the
        // document translated and saved, and exported through the project's export, which writes the return package.
        [Fact]
        public void PackageImportedIntoProjectAndTranslatedTargetsExported() => ProgramStart.InNewProgram(() =>
        {
            using (ProgramStart.Program())
                run();
        });

        private static void run()
        {
            string dir = Path.Combine(Path.GetTempPath(), "transit" + Guid.NewGuid());
            Directory.CreateDirectory(dir);
            string pkg = Path.Combine(dir, "pkg.ppf");
            WritePackage(pkg, true);

            var controller = new LocalTransitPackageImportController(pkg, Path.Combine(dir, "Projects"), "Pkg");
            Assert.Equal(new[] { "doc.txt" }, controller.DocumentList);
            ProjectDocument project = controller.ProjectDocument;
            Assert.Equal(new[] { "eng", "ger" }, new[] { project.SourceLangCode, project.TargetLangCodes.Single() });
            project.InheritGlobalSettings();
            IDocumentConverter converter = DocumentConverterFactory.GetConverterByFilterName("RentaZo.DocConverters.StarTransit.TransitConverter", null);
            Assert.True(controller.ImportFiles(null, converter.GetDefaultConfiguration(), new ImportMetaData(MetaDataType.Default, null)));

            ProjectTranslationDocumentInfo tdi = Assert.Single(project.TranslationInfos);
            string[] tr = { "Hallo Welt", "Tschüss" };
            using (var scope = new TranslationDocumentScope(tdi, project))
            {
                var accessor = scope.Document.Accessor;
                Assert.Equal(new[] { "Hello world", "Bye" }, Enumerable.Range(0, accessor.RowCount).Select(r => accessor[r].Source.ToString()));
                for (int r = 0; r < 2; r++)
                    accessor.SetTarget(r, Text(tr[r]));
                project.SaveDocument(scope.Document);
            }

            RentaZo.Controls.Application.UserSettings.UserApplicationData.Instance.AutoOpenDocAfterExport = false;
            var modes = typeof(ProjectDocument).Assembly.GetType("RentaZo.Project.TranslationDocImportExport.ProjectExportControllerBase+ExportPathModes");
            typeof(ProjectDocument).GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .Single(m => m.Name == "ExportDocument" && m.GetParameters().Length == 3 && m.GetParameters()[0].ParameterType.IsInstanceOfType(new[] { tdi }))
                .Invoke(project, new object[] { new[] { tdi }, Enum.Parse(modes, "StoredPath"), null });
            using (var zip = new ZipFile(Path.Combine(dir, "pkg.tpf")))
            {
                var entry = zip.GetEntry("doc.DE1");
                Assert.NotNull(entry);
                Assert.Equal(tr, XDocument.Load(zip.GetInputStream(entry)).Descendants("Seg").Select(s => s.Value));
            }
            project.OnCloseDocument();
            ProjectRegisty.Remove(project.RefreshProjectAdminInfoBlock());
        }

        // A package without its project file: opening it is refused with the package import controller's own error.
        [Fact]
        public void RefusesPackageWithoutPrjFile()
        {
            string dir = Path.Combine(Path.GetTempPath(), "transit" + Guid.NewGuid());
            Directory.CreateDirectory(dir);
            string pkg = Path.Combine(dir, "pkg.ppf");
            WritePackage(pkg, false);
            var ex = Assert.Throws<ApplicationException>(() => new LocalTransitPackageImportController(pkg, dir, "Pkg"));
            Assert.Equal("The Transit package is invalid, it does not contain mandatory PRJ file.", ex.Message);
        }

        // A package whose second source segment Transit marks read-only (its Data holds only the read-only status code): the
        // package import leaves that segment out, so the document has one row.
        [Fact]
        public void ReadOnlySegmentIsNotImported() => ProgramStart.InNewProgram(() =>
        {
            using (ProgramStart.Program())
            {
                string dir = Path.Combine(Path.GetTempPath(), "transit" + Guid.NewGuid());
                Directory.CreateDirectory(dir);
                string pkg = Path.Combine(dir, "pkg.ppf");
                using (var zip = new ZipOutputStream(File.Create(pkg)))
                    foreach (var e in new[] { ("proj.prj", "[Languages]\r\nSourceLanguage=31753\r\nTargetLanguage=31751\r\n[Files]\r\nFile1=a|b|c|d|e|f|doc|doc.txt\r\n"),
                        ("doc.EN1", Lang("Hello world", "Locked").Replace("<Seg SegID=\"2\" Data=\"\">", "<Seg SegID=\"2\" Data=\"\uE8C0\">")), ("doc.DE1", Lang("", "")) })
                    {
                        zip.PutNextEntry(new ZipEntry(e.Item1));
                        byte[] b = Encoding.UTF8.GetBytes(e.Item2);
                        zip.Write(b, 0, b.Length);
                    }

                var controller = new LocalTransitPackageImportController(pkg, Path.Combine(dir, "Projects"), "Pkg");
                ProjectDocument project = controller.ProjectDocument;
                project.InheritGlobalSettings();
                IDocumentConverter converter = DocumentConverterFactory.GetConverterByFilterName("RentaZo.DocConverters.StarTransit.TransitConverter", null);
                Assert.True(controller.ImportFiles(null, converter.GetDefaultConfiguration(), new ImportMetaData(MetaDataType.Default, null)));
                using (var scope = new TranslationDocumentScope(Assert.Single(project.TranslationInfos), project))
                {
                    var accessor = scope.Document.Accessor;
                    Assert.Equal(new[] { "Hello world" }, Enumerable.Range(0, accessor.RowCount).Select(r => accessor[r].Source.ToString()));
                }
                project.OnCloseDocument();
                ProjectRegisty.Remove(project.RefreshProjectAdminInfoBlock());
            }
        });
    }
}
