using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Bridarix.Utils;
using RentaZo.Common;
using RentaZo.Common.Dependencies;
using RentaZo.Common.Job;
using RentaZo.Common.ResFx;
using RentaZo.Common.ResFx.Heavy;
using RentaZo.TMEngineWrapper;
using RentaZo.TranslationMemory;
using RentaZo.TranslationMemory.Common;
using RentaZo.TranslationMemory.Export;
using RentaZo.TranslationMemory.Import;
using Xunit;
using OldTM = RentaZo.TMEngineWrapper.TranslationMemory;

namespace RentaZo.Tests
{
    // The classic TM's TMX job: a TM made through TranslationMemoryMgr, a TMX file imported into it by the importer
    // job, then exported by the local TMX exporter, which finds the loaded TM through TMOperationsHelper.
    public class OldEngineTmxJobTests
    {
        class Importer : LocalTMImporterBase<INoGuiContext, NotResumableContext>
        {
            readonly OldTM tm;
            public Importer(OldTM tm, TMGlobalInfo info, string path) : base(info, path, new TMTmxParser(info, new TMMetaScheme(), path, false)) { this.tm = tm; }
            protected override BuildSession CreateBuildSession() =>
                (BuildSession)TMOperationsHelper.GetBuildSession(info.TMEngineType, info.Name, tm, LifecycleManagedResourceTag.TMBatchAddImport);
        }

        class Exporter : LocalTMXExporterBase<INoGuiContext>
        {
            public Exporter(TMGlobalInfo info, string path) : base(info, path, null) { }
        }

        [Fact]
        public void TmxImportedIntoAClassicTMIsExportedBack() => ProgramStart.InNewProgram(() =>
        {
            using (ProgramStart.Program())
            {
                ConfigBase<CustomConfig>.Instance.EnableClassicTM = true;
                string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N")), tmx = dir + ".tmx", back = dir + ".out.tmx";
                TMEngineCollection.Init(dir, dir, TraceLevel.Off);
                Guid guid = TranslationMemoryMgr.CreateTM(new TMCreateInfo(dir, "old", "", "me", "", "", "", "", false, new LangCodePair("eng", "ger"), false, false, true, false, true, false));
                var tm = (OldTM)HrLifecycleManager.Instance.GetLoadedResource_RegisterIfNotRegistered(guid, g => TMOperationsHelper.Open(TMEngineType.OldTMEngine, dir),
                    ResourceOwnershipLevel.None, ResourceDisposalConditions.ConditionForHeavyResources, HeavyResourceTypes.TM);
                var info = TMGlobalInfo.CreateFromTMInfo(tm.Info, TMType.Local, "");
                File.WriteAllText(tmx, "<?xml version=\"1.0\"?><tmx version=\"1.4\"><header srclang=\"en-US\" creationtool=\"t\"/><body>"
                    + "<tu><tuv xml:lang=\"en-US\"><seg>Open the file.</seg></tuv><tuv xml:lang=\"de-DE\"><seg>Öffnen Sie die Datei.</seg></tuv></tu>"
                    + "<tu><tuv xml:lang=\"en-US\"><seg>Only French</seg></tuv><tuv xml:lang=\"fr-FR\"><seg>Seulement</seg></tuv></tu></body></tmx>");
                var importer = new Importer(tm, info, tmx);
                importer.DoJob();
                Assert.Equal(1, importer.ImportResult.TMNewEntries);
                Assert.Equal(1, TMOperationsHelper.GetInfoFromEngine(guid, dir).EntryNumber);

                new Exporter(info, back).DoJob();
                string text = File.ReadAllText(back);
                Assert.Contains("Öffnen Sie die Datei.</seg>", text);
                Assert.DoesNotContain("Seulement", text);
                TMEngineCollection.UnInit();
            }
        });

        // The TM's target language is found in a TMX whose tuv tags are broken over lines, lang at the next line's start.
        [Fact]
        public void TuvLangOnTheNextLineIsFound()
        {
            string tmx = Path.GetTempFileName();
            File.WriteAllText(tmx, "<?xml version=\"1.0\"?>\n<tmx version=\"1.1\"><header srclang=\"en-US\"/><body>\n<tu><tuv\nlang=\"en-US\"><seg>Open</seg></tuv><tuv\n"
                + "lang=\"de-DE\"><seg>Offnen</seg></tuv></tu>\n</body></tmx>");
            var parser = new TMTmxParser(new TMGlobalInfo { LangCodePair = new LangCodePair("eng", "ger") }, new TMMetaScheme(), tmx, false);
            Assert.True(parser.Init());
            Assert.Equal(new[] { "de-de" }, parser.TargetLang.Cast<string>());
        }
    }
}
