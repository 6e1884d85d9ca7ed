using System;
using System.IO;
using System.Linq;
using Bridarix.Utils;
using RentaZo.CoreStructures;
using RentaZo.TMEngineWrapper;
using RentaZo.TranslationMemory.Common;
using Xunit;
using OldTM = RentaZo.TMEngineWrapper.TranslationMemory;

namespace RentaZo.Tests
{
    // The old TM engine (078, written in C#): a memory made, units added and committed, then reopened from its folder and looked up.
    public class OldTMEngineTests
    {
        static Segment S(string text) => SegmentBuilder.CreateFromString(text);

        [Fact]
        public void UnitsAddedAndCommittedAreFoundAsExactAndFuzzyMatchesAfterReopening()
        {
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            var tm = OldTM.Create(new TMCreateInfo(dir, "old", "", "me", "", "", "", "", false, new LangCodePair("eng", "ger"), false, false, true, false, true, false));
            var build = tm.GetBuildSession();
            build.AddEntry(new TMEntry(S("The cat sat on the mat."), S("Die Katze saß auf der Matte."), false, false, Roles.Translator, DateTime.UtcNow, "me", "", "", "", ""), TMStorageBehavior.CreateConfirm());
            build.AddEntry(new TMEntry(S("Open the file."), S("Öffnen Sie die Datei."), false, false, Roles.Translator, DateTime.UtcNow, "me", "", "", "", ""), TMStorageBehavior.CreateConfirm());
            build.Commit();
            build.TryDispose();

            var reopened = OldTM.Open(dir);
            Assert.Equal(2, reopened.Info.EntryNumber);
            var query = reopened.GetQuerySession();
            var info = new TMQueryInfo { MatchThreshold = 50, HitLimit = 5 };
            TMHit[] Lookup(string text) => query.LookupSegment(S(text), info, false, null, null, null, null).TMHits;
            var exact = Lookup("Open the file.").Single();
            Assert.Equal(100, exact.MatchRate);
            Assert.Equal("Öffnen Sie die Datei.", exact.TargetSegment.FinalPlainText);
            var fuzzy = Lookup("The dog sat on the mat.").Single();
            Assert.InRange(fuzzy.MatchRate, 50, 99);
            Assert.Equal("Die Katze saß auf der Matte.", fuzzy.TargetSegment.FinalPlainText);
            Assert.Empty(Lookup("Nothing alike here"));
            Directory.Delete(dir, true);
        }
    }
}
