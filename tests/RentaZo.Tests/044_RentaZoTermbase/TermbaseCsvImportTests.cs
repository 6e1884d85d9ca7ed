using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using RentaZo.Common.ResFx;
using RentaZo.Common.ResFx.Heavy;
using RentaZo.CoreStructures;
using RentaZo.Common.Job;
using RentaZo.TBEngineWrapper;
using RentaZo.Termbase;
using RentaZo.Termbase.CellBased.Export;
using RentaZo.Termbase.CellBased.Import.Csv.RentaZo;
using RentaZo.Termbase.Common;
using RentaZo.Termbase.Common.Server.CsvImport;
using Xunit;

namespace RentaZo.Tests
{
    public class TermbaseCsvImportTests
    {
        // CSV import: the importer detects the delimiter and the language columns from the header and builds the entries
        // through the program's import handler for a local termbase.
        [Fact]
        public void ImportedCsvRowIsFoundInSentence()
        {
            ProgramStart.Resources();
            if (RentaZo.Languages.LangResMgr.Instance == null) new RentaZo.Languages.LangResMgr(false);
            string dir = Path.Combine(Path.GetTempPath(), "tbcsv-" + Guid.NewGuid().ToString("N"));
            var info = new TBGlobalInfo(ResourceType.Local, "Csv", dir, null, "", "", "", "anna", "", "", false, false, false, false);
            info.Languages.AddRange(new[] { "eng", "ger" });
            Directory.CreateDirectory(dir);
            string csv = Path.Combine(dir, "in.csv");
            File.WriteAllText(csv, "English;German\r\nwind turbine;Windkraftanlage\r\n", Encoding.UTF8);
            using (TermBase tb = TermBase.Create(info, null, null))
            {
                var parser = new TermbaseCsvImporter(csv, new TBInfo(tb.Info));
                using (var sample = File.OpenRead(csv))
                    parser.AutoInitConfig(sample, Encoding.UTF8, null, "anna", true);
                var handler = new LocalTBImportHandler(tb, "anna");
                parser.TBImportHandler = handler;
                parser.Import();
                handler.Commit();
                handler.Dispose();
                QuerySession query = tb.GetQuerySession(false);
                TBHit hit = query.LookupSegment(SegmentBuilder.CreateFromString("Stop the wind turbine."), "eng", "ger", null, true, "anna").Single();
                Assert.Equal("Windkraftanlage", hit.TargetTerm);
                query.TryDispose();
            }
            Directory.Delete(dir, true);
        }

        // A CSV whose header names none of the termbase's languages (its columns are French and Spanish; the handoff's
        // settings from the header drop them): the import job (209's TBImporter) adds no entry, and what the importer reports
        // (its error summary, then the final message, which the job logs as the file imported from) reaches the job's log,
        // where the user reads it.
        [Fact]
        public void CsvWithoutTheTermbasesLanguages_ImportsNothingAndReportsToTheJobsLog()
        {
            ProgramStart.Resources();
            string dir = Path.Combine(Path.GetTempPath(), "tbcsv-" + Guid.NewGuid().ToString("N"));
            var info = new TBGlobalInfo(ResourceType.Local, "Csv", dir, null, "", "", "", "anna", "", "", false, false, false, false);
            info.Languages.AddRange(new[] { "eng", "ger" });
            Directory.CreateDirectory(dir);
            string csv = Path.Combine(dir, "in.csv");
            File.WriteAllText(csv, "fra;spa\r\néolienne;aerogenerador\r\n", Encoding.UTF8);
            using (TermBase tb = TermBase.Create(info, null, null))
            {
                var parser = new TermbaseCsvImporter(csv, new TBInfo(tb.Info));
                using (var sample = File.OpenRead(csv))
                    parser.AutoInitConfig(sample, Encoding.UTF8, null, "anna", true);
                var handler = new LocalTBImportHandler(tb, "anna");
                var job = new TBImporter(null, info, csv, handler, parser);
                job.DoJob();
                handler.Dispose();
                var view = tb.GetViewSession("anna", true, false, LifecycleManagedResourceTag.Plugin);
                Assert.Equal(0, view.ItemCount);
                view.TryDispose();
                var log = job.JobInfo.ProgressLog.GetLines().Select(l => l.Text).ToList();
                Assert.Contains(string.Format(RentaZo.Common.RentaZoResourceManager.Instance.GetString("TBImport.CSVErrorSummary"), 0), log);
                Assert.Equal(string.Format(RentaZo.Common.RentaZoResourceManager.Instance.GetTrickyString("TaskTracker.ImportedFrom"), csv), log.Last());
            }
            Directory.Delete(dir, true);
        }

        // A multi-line CSV whose last row ends without a line break: the language mappers list that row's language too,
        // both the one on the cell-based CSV parser and the older one on the CSV parser.
        [Fact]
        public void CsvLastRowWithoutLineBreak_IsRead()
        {
            ProgramStart.Resources();
            if (RentaZo.Languages.LangResMgr.Instance == null) new RentaZo.Languages.LangResMgr(false);
            string csv = Path.Combine(Path.GetTempPath(), "tbcsv-" + Guid.NewGuid().ToString("N") + ".csv");
            File.WriteAllText(csv, "Language;Term\r\neng;wind turbine\r\nger;Windkraftanlage", new UTF8Encoding(false));
            var settings = new CsvParserSettings(Encoding.UTF8.CodePage, ';', true);
            var tbLanguages = new[] { "eng", "ger" };
            var cellBased = new RentaZo.Termbase.CellBased.Import.Csv.Qterm.CsvDefaultLanguageMapper(csv, settings, tbLanguages)
                .GetLanguageMappings(0, out bool cellBasedNew);
            Assert.Equal(new[] { "eng", "ger" }, cellBased.Select(m => m.CsvLangName));
            var older = new RentaZo.Termbase.CSV.CsvDefaultLanguageMapper(csv, settings, tbLanguages)
                .GetLanguageMappings(0, out bool olderNew);
            Assert.Equal(new[] { "eng", "ger" }, older.Select(m => m.CsvLangName));
            File.Delete(csv);
        }

        // CSV export as the termbase editor runs it (209's TBExporter): the cell-based export job (209's CellBasedExporter)
        // writes the header and one row per entry with its terms, read through the editor's direct-edit handler.
        [Fact]
        public void ExportedCsvHoldsTheEntrysTerms()
        {
            ProgramStart.Resources();
            string dir = Path.Combine(Path.GetTempPath(), "tbexp-" + Guid.NewGuid().ToString("N"));
            var info = new TBGlobalInfo(ResourceType.Local, "Exp", dir, null, "", "", "", "anna", "", "", false, false, false, false);
            info.Languages.AddRange(new[] { "eng", "ger" });
            var entry = new TBEntry { Modifier = "anna" };
            foreach (var (lang, text) in new[] { ("eng", "wind turbine"), ("ger", "Windkraftanlage") })
            {
                var item = new TBItem(lang);
                item.Terms.Add(new TBTerm(text));
                entry.Languages.Add(item);
            }
            string csv = Path.Combine(Path.GetTempPath(), "tbexp-" + Guid.NewGuid().ToString("N") + ".csv");
            using (TermBase tb = TermBase.Create(info, null, null))
            {
                var editor = new LocalTBDirectEditHandler(tb, tb.Info.Guid, false, "anna", false, false);
                editor.AddItem(entry);
                var config = new CSVExportConfiguration { EntryOptions = CSVExportEntryOptions.GetSimpleDefaultOptions(), Encoding = Encoding.UTF8, Delimiter = ';', WriteHeader = true, File = csv };
                var job = CellBasedExporterFactory<RentaZo.Termbase.GUI.Export.CellBasedExporter>.CreateJob(new CellBasedExporterFactoryParams
                {
                    ExportFormat = TermbaseExportFormat.Csv, Configuration = config, TBGlobalInfo = info, ExportHandler = editor,
                });
                job.DoJob();
                editor.Dispose();
            }
            string[] lines = File.ReadAllLines(csv);
            Assert.Equal(2, lines.Length);
            Assert.Contains("wind turbine;", lines[1]);
            Assert.Contains("Windkraftanlage", lines[1]);
            Directory.Delete(dir, true);
        }

        // XLSX export as the termbase editor runs it (209's TBExporter): a term holding a character outside the basic
        // multilingual plane (a surrogate pair in .NET) reaches the workbook's shared strings whole.
        [Fact]
        public void ExportedXlsxKeepsCharactersOutsideTheBasicPlane()
        {
            ProgramStart.Resources();
            string dir = Path.Combine(Path.GetTempPath(), "tbexp-" + Guid.NewGuid().ToString("N"));
            var info = new TBGlobalInfo(ResourceType.Local, "Exp", dir, null, "", "", "", "anna", "", "", false, false, false, false);
            info.Languages.AddRange(new[] { "eng", "ger" });
            var entry = new TBEntry { Modifier = "anna" };
            foreach (var (lang, text) in new[] { ("eng", "wind turbine"), ("ger", "Windkraftanlage \U0001D4B2") })
            {
                var item = new TBItem(lang);
                item.Terms.Add(new TBTerm(text));
                entry.Languages.Add(item);
            }
            string xlsx = Path.Combine(Path.GetTempPath(), "tbexp-" + Guid.NewGuid().ToString("N") + ".xlsx");
            using (TermBase tb = TermBase.Create(info, null, null))
            {
                var editor = new LocalTBDirectEditHandler(tb, tb.Info.Guid, false, "anna", false, false);
                editor.AddItem(entry);
                var config = new CSVExportConfiguration { EntryOptions = CSVExportEntryOptions.GetSimpleDefaultOptions(), File = xlsx };
                var job = CellBasedExporterFactory<RentaZo.Termbase.GUI.Export.CellBasedExporter>.CreateJob(new CellBasedExporterFactoryParams
                {
                    ExportFormat = TermbaseExportFormat.Xlsx, Configuration = config, TBGlobalInfo = info, ExportHandler = editor,
                });
                job.DoJob();
                editor.Dispose();
            }
            using (ZipArchive zip = ZipFile.OpenRead(xlsx))
            using (Stream strings = zip.Entries.Single(e => e.FullName.Replace('\\', '/') == "xl/sharedStrings.xml").Open())
            {
                var texts = System.Xml.Linq.XDocument.Load(strings).Descendants().Where(e => e.Name.LocalName == "t").Select(e => e.Value);
                Assert.Contains("Windkraftanlage \U0001D4B2", texts);
            }
            File.Delete(xlsx);
            Directory.Delete(dir, true);
        }
    }
}
