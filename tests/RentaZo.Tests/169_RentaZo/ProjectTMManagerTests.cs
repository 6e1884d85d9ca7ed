using System;
using System.Diagnostics;
using System.IO;
using Bridarix.Utils;
using RentaZo.Common;
using RentaZo.Common.Dependencies;
using RentaZo.Common.ResFx;
using RentaZo.Common.ResFx.Heavy;
using RentaZo.CoreStructures;
using RentaZo.TranslationMemory;
using RentaZo.TranslationMemory.Common;
using Xunit;
using Segment = RentaZo.CoreStructures.Segment;

namespace RentaZo.Tests
{
    // The project's TM job as the editor runs it: a TM put in the project as its primary TM for German,
    // a confirmed segment added to the primary TM, then looked up through the project's TM manager.
    public class ProjectTMManagerTests
    {
        static Segment S(string text) => SegmentBuilder.CreateFromString(text);

        [Fact]
        public void SegmentAddedToThePrimaryTMIsFoundAsExactAndFuzzyMatch() => ProgramStart.InNewProgram(() =>
        {
            using (ProgramStart.Program())
            {
                ConfigBase<CustomConfig>.Instance.EnableClassicTM = true;
                // As the program's start registers it (120 RentaZoApp).
                DependencyCollector.SetDependency<RentaZo.CoreStructures.Lookup.IChangeTrackedLookupExecuter>("ChangeTrackedLookupExecuter", () => RentaZo.TranslationEnvironment.Common.ChangeTrackedLookupExecuter.Instance);
                string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
                TMEngineCollection.Init(dir, dir, TraceLevel.Off);
                Guid guid = TranslationMemoryMgr.CreateTM(new TMCreateInfo(dir, "project tm", "", "me", "", "", "", "", false, new LangCodePair("eng", "ger"), false, false, true, false, true, false));
                var info = new TMGlobalInfo { Guid = guid, Name = "project tm", Directory = dir, LangCodePair = new LangCodePair("eng", "ger"), TMType = TMType.Local, TMEngineType = TMEngineType.OldTMEngine };

                var tms = ProjectTMManager.Instance;
                tms.SetProjectParams(null, new TMEntryInfo("", "", "", "", "me", null), "eng", false);
                tms.SetProjectInfos(new TMProjectInfoCollection());
                tms.AddToProject(info, "ger");
                tms.SetPrimary(info, "ger");
                tms.AddEntryToPrimary(S("Open the file."), S("Öffnen Sie die Datei."), null, null, null, "ger", "doc", true, Roles.Translator);

                TMHit[] exact = tms.Lookup(new BasicLookupParams(S("Open the file."), null, null, null), 50, "eng", "ger");
                Assert.Equal(100, exact[0].MatchRate);
                Assert.Equal(guid, ((TMHitClient)exact[0]).ProjectInfo.Guid);
                TMHit[] fuzzy = tms.Lookup(new BasicLookupParams(S("Open the new file."), null, null, null), 50, "eng", "ger");
                Assert.InRange(fuzzy[0].MatchRate, 50, 99);
                // The project has no TM for French: nothing is looked up.
                Assert.Empty(tms.Lookup(new BasicLookupParams(S("Open the file."), null, null, null), 50, "eng", "fre"));
                tms.SetProjectInfos(new TMProjectInfoCollection());
                TMEngineCollection.UnInit();
            }
        });
    }
}
