using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework.Sdk;
using Xunit;
using ImportMetaData = RentaZo.DocConverterFramework.Sdk.ImportMetaData;
using MetaDataType = RentaZo.DocConverterFramework.Sdk.MetaDataType;

namespace RentaZo.Tests
{
    public class CompositeConverterTests
    {
        static DocumentConverterConfigurationBase Default(string filterName) =>
            DocumentConverterFactoryProvider.Instance.GetConverterByFilterName(filterName, null).GetDefaultConfiguration(null, null);

        // A composite setting as the setting form builds it (the composite filter's default configuration from the factory,
        // the top-level Markdown filter, the YAML filter for the objects embedded in its files).
        static ICompositeConfig MarkdownWithYaml()
        {
            var composite = (ICompositeConfig)Default(DocConverterNames.Composite);
            composite.AddTopLevelElement(Default(DocConverterNames.Markdown));
            composite.AddLowerLevelElement(new List<string> { DocConverterNames.Markdown, DocConverterNames.Yaml }, Default(DocConverterNames.Yaml));
            return composite;
        }

        static Action<ImportTask> Use(DocumentConverterConfigurationBase config) =>
            t => t.ImportOptions.SetImportConfigAndMetaData(config, new ImportMetaData(MetaDataType.Custom), true);

        static string Write(string dir)
        {
            string src = Path.Combine(dir, "doc.md");
            File.WriteAllText(src, "---\ntitle: Hello\n---\n\nBye\n");
            return src;
        }

        // A Markdown file with a YAML front matter under the composite setting: the file goes to its top-level filter, the
        // front matter (an embedded object) to the YAML filter the setting names for it, a row each; the translated
        // document is written.
        [Fact]
        public void ImportsTheFileAndItsEmbeddedObjectByTheSetting() => ProgramStart.InNewProgram(RoundTrip);

        static void RoundTrip()
        {
            string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "cmp" + Guid.NewGuid())).FullName;
            ImportJob.Start();
            using (ImportTask task = ImportJob.Run(Write(dir), out List<TranslationRowImpl> rows, Use((DocumentConverterConfigurationBase)MarkdownWithYaml())))
            {
                Assert.Equal(DocConverterNames.Markdown, task.FilterName);
                Assert.Equal(new[] { "Bye" }, rows.Select(r => r.Source.FinalView.PlainText));
                ImportTask embedded = Assert.Single(task.EmbeddedObjects);
                Assert.Equal(DocConverterNames.Yaml, embedded.ImportOptions.ImportConfig.ConverterName);
                Assert.Equal(new[] { "Hello" }, ImportJob.Rows(embedded).Select(r => r.Source.FinalView.PlainText));

                string outPath = Path.Combine(dir, "out.md");
                ExportJob.Run(task, new List<TranslationRowImpl> { ImportJob.Translated(rows[0], "Tschüss") }, outPath, "doc.md");
                Assert.Contains("Tschüss", File.ReadAllText(outPath));
            }
        }

        // A composite setting with no top-level filter chosen: the file is refused with the examination's own error.
        [Fact]
        public void RefusesSettingWithoutTopLevelFilter() => ProgramStart.InNewProgram(NoTopLevel);

        static void NoTopLevel()
        {
            ImportJob.Start();
            string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "cmp" + Guid.NewGuid())).FullName;
            Assert.Equal("No filter configuration for the file.", ImportJob.Refused(Write(dir), Use(Default(DocConverterNames.Composite))).Message);
        }

        // A saved composite setting (a filter setting resource) loads back with its filters at their paths.
        [Fact]
        public void SettingIsSavedAndLoadedBack() => ProgramStart.InNewProgram(SaveLoad);

        static void SaveLoad()
        {
            ImportJob.Start();
            var saved = new MemoryStream();
            ((DocumentConverterConfigurationBase)MarkdownWithYaml()).SaveDataContent(saved);
            var loaded = Default(DocConverterNames.Composite);
            loaded.LoadDataContent(new MemoryStream(saved.ToArray()));
            var composite = (ICompositeConfig)loaded;
            Assert.Equal(DocConverterNames.Markdown, composite.TopLevelConverterName);
            Assert.Equal(DocConverterNames.Yaml, composite.GetConfigurationForFilterPath(new[] { DocConverterNames.Markdown, DocConverterNames.Yaml }).ConverterName);
            Assert.Null(composite.GetConfigurationForFilterPath(new[] { DocConverterNames.Markdown, DocConverterNames.Json }));
        }
    }
}
