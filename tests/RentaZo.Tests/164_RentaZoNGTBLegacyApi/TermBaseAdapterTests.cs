using System;
using System.IO;
using System.Linq;
using RentaZo.Common.ResFx;
using RentaZo.CoreStructures;
using RentaZo.NGTB.LegacyApi;
using RentaZo.Termbase.Common;
using Xunit;

namespace RentaZo.Tests
{
    public class TermBaseAdapterTests
    {
        private static string NewDir() => Path.Combine(Path.GetTempPath(), "tb-" + Guid.NewGuid().ToString("N"));

        [Fact]
        public void NewTermbaseFindsAddedTermInSentence()
        {
            var info = new TBGlobalInfo(ResourceType.Local, "Wind", NewDir(), null, "", "", "", "anna", "", "", false, false, false, false);
            info.Languages.AddRange(new[] { "eng", "ger" });
            ITermBase tb = TermBaseAdapter.Create(info);
            try
            {
                var entry = new TBEntry { Modifier = "anna" };
                var en = new TBItem("eng");
                en.Terms.Add(new TBTerm("wind turbine"));
                var de = new TBItem("ger");
                de.Terms.Add(new TBTerm("Windkraftanlage"));
                entry.Languages.Add(en);
                entry.Languages.Add(de);
                IModifSession modif = tb.GetModifSession();
                int id = modif.AddEntry(entry, true);
                modif.TryDispose();

                IQuerySession query = tb.GetQuerySession(false);
                TBHit[] hits = query.LookupSegment(SegmentBuilder.CreateFromString("The wind turbine stands still."), "eng", "ger", null, true, "anna");
                query.TryDispose();

                TBHit hit = hits.Single();
                Assert.Equal(id, hit.Entry.ID);
                Assert.Equal("wind turbine", hit.SourceTerm);
                Assert.Equal("Windkraftanlage", hit.TargetTerm);
            }
            finally
            {
                tb.TryDispose();
            }
        }

        [Fact]
        public void OpenAutoRefusesFolderThatIsNoTermbase()
        {
            string dir = NewDir();
            Directory.CreateDirectory(dir);
            var ex = Assert.Throws<TBException>(() => TermBaseAdapter.OpenAuto(dir));
            Assert.Contains("Not a rentaZo term base", ex.Message);
        }
    }
}
