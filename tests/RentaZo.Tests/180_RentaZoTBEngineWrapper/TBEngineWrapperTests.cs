using System;
using System.IO;
using System.Linq;
using System.Text;
using RentaZo.Common.ResFx;
using RentaZo.CoreStructures;
using RentaZo.TBEngineWrapper;
using RentaZo.Termbase;
using RentaZo.Termbase.CellBased.Export;
using RentaZo.Termbase.CellBased.Import.Csv.RentaZo;
using RentaZo.Termbase.Common;
using Xunit;

namespace RentaZo.Tests
{
    public class TBEngineWrapperTests
    {
        // The termbase job from the program's start (behind its activation check): a local termbase made as the termbase
        // list makes it (TBFunctions) and opened as its tab opens it (kept by the heavy-resource lifecycle); filled from CSV
        // by the import job (settings from the file's header, as the handoff takes them), looked up in a sentence and
        // exported to CSV.
        [Fact]
        public void Termbase_FilledFromCsvLookedUpAndExported() => ProgramStart.InNewProgram(() =>
        {
            string root = Path.Combine(Path.GetTempPath(), "tbjob" + Guid.NewGuid().ToString("N"));
            using (ProgramStart.Program())
            {
                RentaZo.Common.ResFx.Heavy.HrLifecycleManager.InitInstance(HeavyResourceTypes.TB);   // as the program's start, behind the check
                // The termbase registry is the machine's (CommonApplicationData): a name of this run's own.
                string name = "Wind " + Path.GetFileName(root);
                var info = new TBGlobalInfo(ResourceType.Local, name, Path.Combine(root, name), null, "", "", "", "anna", "", "", false, false, false, false);
                info.Languages.AddRange(new[] { "eng", "ger" });
                info = TBFunctions.CreateLocal(info);
                var tb = (TermBase)TBFunctions.GetTB(info.Guid);

                string csv = Path.Combine(root, "in.csv");
                File.WriteAllText(csv, "English;German\r\nwind turbine;Windkraftanlage\r\n", Encoding.UTF8);
                var parser = new TermbaseCsvImporter(csv, new TBInfo(info));
                using (var sample = File.OpenRead(csv))
                    parser.AutoInitConfig(sample, Encoding.UTF8, null, "anna", true);
                new TBImporter(null, info, csv, null, parser).DoJob();

                QuerySession query = tb.GetQuerySession(false);
                Assert.Equal("Windkraftanlage", query.LookupSegment(SegmentBuilder.CreateFromString("Stop the wind turbine."), "eng", "ger", null, true, "anna").Single().TargetTerm);

                string exported = Path.Combine(root, "out.csv");
                var editor = new LocalTBDirectEditHandler(tb, info.Guid, false, "anna", false, false);
                var config = new CSVExportConfiguration { EntryOptions = CSVExportEntryOptions.GetSimpleDefaultOptions(), Encoding = Encoding.UTF8, Delimiter = ';', WriteHeader = true, File = exported };
                CellBasedExporterFactory<RentaZo.Termbase.GUI.Export.CellBasedExporter>.CreateJob(new CellBasedExporterFactoryParams
                {
                    ExportFormat = TermbaseExportFormat.Csv, Configuration = config, TBGlobalInfo = info, ExportHandler = editor,
                }).DoJob();
                editor.Dispose();
                Assert.Contains("wind turbine;", File.ReadAllLines(exported)[1]);
                query.TryDispose();
            }
        });
    }
}
