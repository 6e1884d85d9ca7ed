using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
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
using Microsoft.CSharp;
using Xunit;

namespace RentaZo.Tests
{
    public class TBEngineWrapperTests
    {
        // The termbase job in a process of its own, from the program's start (behind its activation check): a local termbase
        // made as the termbase list makes it (TBFunctions) and opened as its tab opens it (kept by the heavy-resource
        // lifecycle); filled from CSV by the import job (settings from the file's header, as the handoff takes them), looked
        // up in a sentence and exported to CSV. The job's application domain (as the test host's) then ends with the termbase
        // still open: its finalizers run (closing the managed term base from one ended in 137's connection pool with an
        // ObjectDisposedException, exit code 255). The job's own failures end the process with their text as well.
        [Fact]
        public void Termbase_FilledFromCsvLookedUpAndExported_ProcessEndsCleanly()
        {
            // The job's program stands in the test folder (not the test run's shadow copy), beside the parts.
            string tests = new Uri(typeof(TBEngineWrapperTests).Assembly.CodeBase).LocalPath;
            var opts = new CompilerParameters(new[] { tests }, Path.Combine(Path.GetDirectoryName(tests), "tbjob" + Guid.NewGuid().ToString("N") + ".exe")) { GenerateExecutable = true };
            try
            {
                Assert.Empty(new CSharpCodeProvider().CompileAssemblyFromSource(opts, "static class P { static void Main() { RentaZo.Tests.TBEngineWrapperTests.TermbaseJob(); } }").Errors);
                File.Copy(tests + ".config", opts.OutputAssembly + ".config");
                var psi = new ProcessStartInfo("mono", "\"" + opts.OutputAssembly + "\"") { UseShellExecute = false, RedirectStandardError = true, RedirectStandardOutput = true };
                using (var job = Process.Start(psi))
                {
                    var output = job.StandardOutput.ReadToEndAsync();
                    string errors = job.StandardError.ReadToEnd();
                    Assert.True(job.WaitForExit(180000));
                    Assert.True(job.ExitCode == 0, "exit code " + job.ExitCode + ": " + errors + output.Result);
                    Assert.DoesNotContain("ObjectDisposedException", errors);
                }
            }
            finally
            {
                File.Delete(opts.OutputAssembly);
                File.Delete(opts.OutputAssembly + ".config");
            }
        }

        public static void TermbaseJob() => ProgramStart.InNewProgram(() =>
        {
            string root = Path.Combine(Path.GetTempPath(), "tbjob" + Guid.NewGuid().ToString("N"));
            using (ProgramStart.Program())
            {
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
