using System;
using System.IO;
using System.Linq;
using System.Text;
using RentaZo.Common.ResFx;
using RentaZo.Common.ResFx.Heavy;
using RentaZo.CoreStructures;
using RentaZo.TBEngineWrapper;
using RentaZo.Termbase.CellBased.Import.Csv.RentaZo;
using RentaZo.Termbase.Common;
using Xunit;

namespace RentaZo.Tests
{
    public class TermbaseCsvImportTests
    {
        // Hands the parsed entries to a build session, as LocalTBImportHandler (209, not built yet) does.
        private sealed class BuildHandler : ITBImportHandler
        {
            public BuildSession Build;
            public void AddEntry(TBEntry entry) => Build.AddEntry(entry);
            public void AddEntries(TBEntry[] entries) { foreach (var e in entries) Build.AddEntry(e); }
            public void SetEntry(TBEntry entry) => Build.SetEntry(entry);
            public TBEntry GetEntry(int entryId, string user, bool loadImage) => Build.GetEntry(entryId, user, loadImage);
            public void Commit() => Build.Commit();
            public void Cancel() => Build.CancelCommit();
            public string UserName => "anna";
            public void UpdateTb(TBGlobalInfo info) => Build.UpdateInfo(info);
            public void AddEntriesZipped(byte[] zipFile) => throw new NotSupportedException();
            public bool SupportsCustomPrefix => false;
            public void Dispose() => Build.TryDispose();
        }

        // CSV import: the importer detects the delimiter and the language columns from the header and builds the entries.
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
                var handler = new BuildHandler { Build = tb.GetBuildSession(LifecycleManagedResourceTag.TBBatchAddImport) };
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
    }
}
