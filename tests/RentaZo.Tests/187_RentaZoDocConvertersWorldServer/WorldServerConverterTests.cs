using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using RentaZo.Common;
using RentaZo.CoreStructures;
using Segment = RentaZo.CoreStructures.Segment;
using ImportMetaData = RentaZo.DocConverterFramework.Sdk.ImportMetaData;
using MetaDataType = RentaZo.DocConverterFramework.Sdk.MetaDataType;
using RentaZo.TranslationEnvironment;
using RentaZo.DocConverterFramework;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverters.WorldServer;
using RentaZo.Utils.Zip;
using Xunit;

namespace RentaZo.Tests
{
    public class WorldServerConverterTests
    {
        // The source's runs between tags replaced by their translations, the tags kept in place.
        static Segment Translate(Segment source, Dictionary<string, string> translations)
        {
            var sb = new SegmentBuilder();
            var run = new StringBuilder();
            int tag = 0;
            foreach (FormattedChar c in source.Text)
            {
                if (!c.IsMarker) { run.Append(c.CharValue); continue; }
                if (run.Length > 0) sb.AppendString(translations[run.ToString()]);
                run.Clear();
                if (c.IsInlineTag) sb.AppendInlineTag(source.ITags[tag++]);
                else sb.AppendStructuralTag();
            }
            if (run.Length > 0) sb.AppendString(translations[run.ToString()]);
            return sb.ToSegment();
        }

        // A zipped WorldServer package goes through the filter's examiner and the framework's import worker; the row,
        // translated, goes back through the export worker into the XLIFF that holds the target.
        [Fact]
        public void ImportsPackageAndExportsTranslatedTarget()
        {
            ProgramStart.InNewProgram(() =>
            {
                // The program's start: the language table, the filter factory, the container and the version that an export
                // checks against the skeleton's minimum (the activator gives it in the program; it is not set up here).
                if (RentaZo.Languages.LangResMgr.Instance == null) new RentaZo.Languages.LangResMgr(false);
                MinRequiredVersionCurrentVersionHelper.Init(new RentaZo.Activator.Common.RentaZoVersion(typeof(WorldServerConverter).Assembly.GetName().Version));
                DocumentConverterFactoryProvider.Instance = DocumentConverterFactory.DocConverterFactoryInstance;
                if (RentaZo.Common.MSDependencyContainer.Instance.ServiceProvider == null) // as the program builds it at start
                    RentaZo.Common.MSDependencyContainer.Instance.BuildContainer(new Microsoft.Extensions.DependencyInjection.ServiceCollection());
                string dir = Path.Combine(Path.GetTempPath(), "ws" + Guid.NewGuid());
                Directory.CreateDirectory(Path.Combine(dir, "in"));
                File.WriteAllText(Path.Combine(dir, "in", "doc.xlf"), "<xliff version=\"1.2\" xmlns=\"urn:oasis:names:tc:xliff:document:1.2\"><file original=\"a.txt\" source-language=\"en-US\" target-language=\"de-DE\" datatype=\"plaintext\"><body>"
                    + "<trans-unit id=\"1\"><source>Good <g id=\"2\">day</g>.</source></trans-unit></body></file></xliff>");
                string package = Path.Combine(dir, "doc.wsxz");
                ZipIOHelper.CompressDirectory(Path.Combine(dir, "in"), package);
                var options = new ImportOptions(package, "ger");
                options.SetImportConfigAndMetaData(new WorldServerConverterConfiguration(), new ImportMetaData(MetaDataType.Default));
                var progress = new EmptyProgressContext();
                using (var input = new ImportTask("eng", options))
                {
                    // As the import examiners do: the filter's examiner cuts the package into tasks, then the worker imports each.
                    IDocumentExaminer examiner = DocumentConverterFactory.GetExaminerByFilterName(options.ImportConfig.ConverterName);
                    var tasks = examiner.ExamineFile(input, progress, ConvertControllerFactory.CreateConverterThroughController)
                        .Where(t => !t.ImportOptions.Skip)
                        .SelectMany(t => examiner.ExamineAfterUserConfigurations(t, progress, ConvertControllerFactory.CreateConverterThroughController)).ToList();
                    ImportTask task = Assert.Single(tasks);
                    new ImportWorker(new Dictionary<string, ISegmentMatcher> { { "ger", new NonSegmentingSegmentationHandler() } }, task).DoImport(progress);
                    Assert.True(task.Status == ImportTask.ImportStatus.Successful, task.ImportError?.ToString());
                    TranslationRowImpl row = Assert.Single(task.Content.Rows).TranslationRow;
                    Assert.Equal("Good day.", row.Source.FinalView.PlainText);
                    Assert.Equal(new[] { "g", "g" }, row.Source.ITags.Select(t => t.Name));
                    Assert.True(row.Source.ITags[0].TagType == InlineTagTypes.Open && row.Source.ITags[1].TagType == InlineTagTypes.Close);

                    var translated = new TranslationRowImpl(row.Source, Translate(row.Source, new Dictionary<string, string> { { "Good ", "Guten " }, { "day", "Tag" }, { ".", "." } }),
                        row.Meta, new RowDecorationImpl());
                    string outPath = Path.Combine(dir, "out.xlf");
                    ExportJob.Run(task, new List<TranslationRowImpl> { translated }, outPath, "doc.wsxz");

                    XNamespace x = "urn:oasis:names:tc:xliff:document:1.2";
                    // The worker writes the document's XLIFF; packing it into the WorldServer package is the configuration's UniteExports step.
                    XElement target = XDocument.Load(outPath).Descendants(x + "target").Single();
                    Assert.Equal("Guten Tag.", target.Value);
                    Assert.Equal("Tag", target.Element(x + "g").Value);
                }
            });
        }
    }
}
