using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using ICSharpCode.SharpZipLib.Zip;
using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverters.ZipFilter;
using Xunit;
using ImportMetaData = RentaZo.DocConverterFramework.Sdk.ImportMetaData;
using MetaDataType = RentaZo.DocConverterFramework.Sdk.MetaDataType;

namespace RentaZo.Tests
{
    public class ZipFilterTests
    {
        static string Dir() => Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "zip" + Guid.NewGuid())).FullName;

        static string WriteZip(string dir, params string[] namesAndTexts)
        {
            string path = Path.Combine(dir, "docs.zip");
            using (var zip = new ZipOutputStream(File.Create(path)))
                for (int i = 0; i < namesAndTexts.Length; i += 2)
                {
                    zip.PutNextEntry(new ZipEntry(namesAndTexts[i]));
                    byte[] data = Encoding.UTF8.GetBytes(namesAndTexts[i + 1]);
                    zip.Write(data, 0, data.Length);
                }
            return path;
        }

        // An archive under a ZIP setting whose pattern leaves out the drafts: a task for each other file, through the filter
        // its extension names (plain text), a row each; each file's translation is exported.
        [Fact]
        public void ImportsTheArchivesFilesByItsPatterns() => ProgramStart.InNewProgram(() =>
        {
            string dir = Dir();
            string zip = WriteZip(dir, "a.txt", "Hello\r\n", "sub/b.txt", "World\r\n", "draft.txt", "Skip\r\n");
            ImportJob.Start();
            var config = (ZipFilterConfiguration)DocumentConverterFactoryProvider.Instance.GetConverterByFilterName(DocConverterNames.Zip, null).GetDefaultConfiguration(null, null);
            Assert.True(config.AddPattern("draft*"));
            config.ZipFilterSearchPattern.SearchPatternsamples[0].ImportMatchedEntries = false;

            List<ImportTask> tasks = ImportJob.RunAll(zip, t => t.ImportOptions.SetImportConfigAndMetaData(config, new ImportMetaData(MetaDataType.Custom), true));
            Assert.Equal(new[] { "a.txt", "sub/b.txt" }, tasks.Select(t => t.ImportOptions.DocumentRelativePath.Replace('\\', '/')));
            Assert.All(tasks, t => Assert.Equal(DocConverterNames.PlainText, t.ImportOptions.ImportConfig.ConverterName));
            List<TranslationRowImpl> rows = ImportJob.Rows(tasks[1]);
            Assert.Equal("World", Assert.Single(rows).Source.FinalView.PlainText);

            string outPath = Path.Combine(dir, "b.txt");
            ExportJob.Run(tasks[1], new List<TranslationRowImpl> { ImportJob.Translated(rows[0], "Welt") }, outPath, "b.txt");
            Assert.Equal("Welt\r\n", File.ReadAllText(outPath));
            tasks.ForEach(t => t.Dispose());
        });

        // A file named .zip that is no archive: the examination stops with the filter's own error.
        [Fact]
        public void RefusesFileThatIsNoArchive() => ProgramStart.InNewProgram(() =>
        {
            string path = Path.Combine(Dir(), "docs.zip");
            File.WriteAllText(path, "not an archive");
            Assert.Equal("The file docs.zip is no ZIP archive, or it is damaged.", ImportJob.Refused(path).Message);
        });
    }
}
