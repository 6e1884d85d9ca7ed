using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using RentaZo.Common;
using RentaZo.CoreStructures;
using ImportMetaData = RentaZo.DocConverterFramework.Sdk.ImportMetaData;
using MetaDataType = RentaZo.DocConverterFramework.Sdk.MetaDataType;
using RentaZo.TranslationEnvironment;
using RentaZo.DocConverterFramework;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverters.XLIFF;
using Xunit;

namespace RentaZo.Tests
{
    public class XliffDocConverterTests
    {
        static readonly XNamespace X = "urn:oasis:names:tc:xliff:document:1.2";

        // The program's start as the filter jobs need it (language table, filter factory, container, the version an export
        // checks against); an XLIFF:doc file of the given file elements' bodies; the XLIFF filter's examination (its detection
        // hands the file on to the XLIFF:doc filter by the factory), then, as after the user's settings, the examiner of the
        // filter that the configuration names; the framework's import worker on each task.
        static List<ImportTask> Import(params string[] bodies)
        {
            if (RentaZo.Languages.LangResMgr.Instance == null) new RentaZo.Languages.LangResMgr(false);
            MinRequiredVersionCurrentVersionHelper.Init(new RentaZo.Activator.Common.RentaZoVersion(typeof(XLIFFConverter).Assembly.GetName().Version));
            DocumentConverterFactoryProvider.Instance = DocumentConverterFactory.DocConverterFactoryInstance;
            if (MSDependencyContainer.Instance.ServiceProvider == null)
                MSDependencyContainer.Instance.BuildContainer(new Microsoft.Extensions.DependencyInjection.ServiceCollection());
            string path = Path.Combine(Path.GetTempPath(), "xdoc" + Guid.NewGuid(), "doc.xlf");
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, "<xliff version=\"1.2\" xmlns=\"urn:oasis:names:tc:xliff:document:1.2\" xmlns:in=\"http://schema.interoperability-now.org\">"
                + string.Concat(bodies.Select(b => "<file original=\"a.txt\" source-language=\"en-US\" target-language=\"de-DE\" datatype=\"plaintext\"><body>" + b + "</body></file>"))
                + "</xliff>");
            var options = new ImportOptions(path, "ger");
            options.SetImportConfigAndMetaData(new XLIFFConverterConfiguration(), new ImportMetaData(MetaDataType.None));
            var progress = new EmptyProgressContext();
            ImportTask examined = Assert.Single(DocumentConverterFactory.GetExaminerByFilterName(options.ImportConfig.ConverterName)
                .ExamineFile(new ImportTask("eng", options), progress, ConvertControllerFactory.CreateConverterThroughController));
            Assert.Equal("RentaZo.DocConverters.XliffDoc.XliffDocConverter", examined.ImportOptions.ImportConfig.ConverterName);
            List<ImportTask> tasks = DocumentConverterFactory.GetExaminerByFilterName(examined.ImportOptions.ImportConfig.ConverterName)
                .ExamineAfterUserConfigurations(examined, progress, ConvertControllerFactory.CreateConverterThroughController);
            foreach (ImportTask task in tasks)
                new ImportWorker(new Dictionary<string, ISegmentMatcher> { { "ger", new NonSegmentingSegmentationHandler() } }, task).DoImport(progress);
            return tasks;
        }

        // The export worker on the task's rows; the path of the file written.
        static string Export(ImportTask task, List<TranslationRowImpl> rows)
        {
            string outPath = Path.Combine(task.StorageFolder, "out.xlf");
            ExportJob.Run(task, rows, outPath, "doc.xlf");
            return outPath;
        }

        static List<TranslationRowImpl> Rows(ImportTask task)
        {
            Assert.True(task.Status == ImportTask.ImportStatus.Successful, task.ImportError?.ToString());
            return task.Content.Rows.Select(r => r.TranslationRow).ToList();
        }

        static TranslationRowImpl Translated(TranslationRowImpl row, string text, ushort state)
        {
            var sb = new SegmentBuilder();
            sb.AppendString(text);
            return new TranslationRowImpl(row.Source, sb.ToSegment(), row.Meta, new RowDecorationImpl { TranslationState = state });
        }

        // Each trans-unit a row (translate="no" locked, the target's state mapped); the first row translated and proofread goes
        // back through the export worker into the file, its tags with their code, the states mapped back.
        [Fact]
        public void ImportsThroughTheXliffFilterAndExportsTranslatedTargets()
        {
            ProgramStart.InNewProgram(() =>
            {
                using (ImportTask task = Assert.Single(Import("<trans-unit id=\"1\"><source>Hello <g id=\"1\">world</g><ph id=\"2\">&lt;br/&gt;</ph></source></trans-unit>"
                    + "<trans-unit id=\"2\" translate=\"no\"><source>Keep</source></trans-unit>"
                    + "<trans-unit id=\"3\"><source>Bye</source><target state=\"translated\">Tschüss</target></trans-unit>")))
                {
                    List<TranslationRowImpl> rows = Rows(task);
                    Assert.Equal(new[] { "Hello world", "Keep", "Bye" }, rows.Select(r => r.Source.FinalView.PlainText));
                    Assert.Equal(new[] { "g", "g", "ph" }, rows[0].Source.ITags.Select(t => t.Name));
                    Assert.Equal(new[] { false, true, false }, rows.Select(r => r.Decoration.Locked));
                    Assert.Equal("Tschüss", rows[2].Target.FinalView.PlainText);
                    Assert.Equal(TranslationStates.ManuallyConfirmed, rows[2].Decoration.TranslationState);

                    var sb = new SegmentBuilder();
                    sb.AppendString("Hallo ");
                    sb.AppendInlineTag(rows[0].Source.ITags[0]);
                    sb.AppendString("Welt");
                    sb.AppendInlineTag(rows[0].Source.ITags[1]);
                    sb.AppendInlineTag(rows[0].Source.ITags[2]);
                    rows[0] = new TranslationRowImpl(rows[0].Source, sb.ToSegment(), rows[0].Meta, new RowDecorationImpl { TranslationState = TranslationStates.Proofread });

                    List<XElement> targets = XDocument.Load(Export(task, rows)).Descendants(X + "trans-unit").Select(u => u.Element(X + "target")).ToList();
                    Assert.Equal("Hallo Welt<br/>", targets[0].Value);
                    Assert.Equal("Welt", targets[0].Element(X + "g").Value);
                    Assert.Null(targets[1]);
                    Assert.Equal(new[] { "final", "translated" }, new[] { targets[0], targets[2] }.Select(t => (string)t.Attribute("state")));
                }
            });
        }

        // By default each file element is a document of its own, with only its trans-units; on export the configuration
        // joins the documents' files into one.
        [Fact]
        public void ImportsEachFileElementAsADocumentAndJoinsTheExports()
        {
            ProgramStart.InNewProgram(() =>
            {
                List<ImportTask> tasks = Import("<trans-unit id=\"1\"><source>One</source></trans-unit>", "<trans-unit id=\"2\"><source>Two</source></trans-unit>");
                Assert.Equal(new[] { "One", "Two" }, tasks.Select(t => Assert.Single(Rows(t)).Source.FinalView.PlainText));
                Assert.Single(tasks.Select(t => t.MultiDocGroupId).Distinct());

                var parts = tasks.Select(t => new ExportUnitBase.Document(null, t.StorageFolder)
                    { ExportPath = Export(t, new List<TranslationRowImpl> { Translated(Rows(t)[0], t == tasks[0] ? "Eins" : "Zwei", TranslationStates.ManuallyConfirmed) }) }).ToList();
                string joined = Path.Combine(Path.GetDirectoryName(tasks[0].StorageFolder), "joined" + Guid.NewGuid() + ".xlf");
                ((IMultiDocConfig)tasks[0].ImportOptions.ImportConfig).UniteExports(joined, parts, new EmptyProgressContext());
                Assert.Equal(new[] { "Eins", "Zwei" }, XDocument.Load(joined).Descendants(X + "target").Select(t => t.Value));
                tasks.ForEach(t => t.Dispose());
            });
        }

        // A file that the XLIFF filter's detection takes for XLIFF:doc but that is not well-formed is refused by the filter.
        [Fact]
        public void RefusesMalformedFile()
        {
            ProgramStart.InNewProgram(() =>
            {
                using (ImportTask task = Assert.Single(Import("<trans-unit id=\"1\"><source>Hi</trans-unit>")))
                {
                    Assert.True(task.Status == ImportTask.ImportStatus.Error);
                    Assert.Contains("The file is not an XLIFF:doc document", task.ImportError.ToString());
                }
            });
        }
    }
}
