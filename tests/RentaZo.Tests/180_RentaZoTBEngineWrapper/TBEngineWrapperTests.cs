using System;
using System.IO;
using System.Linq;
using Bridarix.Utils;
using RentaZo.Common.ResFx;
using RentaZo.Common.ResFx.Heavy;
using RentaZo.CoreStructures;
using RentaZo.TBEngineWrapper;
using RentaZo.Termbase.Common;
using Xunit;

namespace RentaZo.Tests
{
    public class TBEngineWrapperTests
    {
        // The term base job through the wrapper that LocalTB uses: create, build an entry, reopen, look up in a sentence;
        // the term base refuses disposal while one of its sessions is open.
        [Fact]
        public void CreatedTermBaseFindsBuiltTermAndStaysOpenWhileSessionLives()
        {
            string dir = Path.Combine(Path.GetTempPath(), "tbw-" + Guid.NewGuid().ToString("N"));
            var info = new TBGlobalInfo(ResourceType.Local, "Wind", dir, null, "", "", "", "anna", "", "", false, false, false, false);
            info.Languages.AddRange(new[] { "eng", "ger" });
            var entry = new TBEntry { Modifier = "anna" };
            foreach (var (lang, text) in new[] { ("eng", "wind turbine"), ("ger", "Windkraftanlage") })
            {
                var item = new TBItem(lang);
                item.Terms.Add(new TBTerm(text));
                entry.Languages.Add(item);
            }
            using (TermBase tb = TermBase.Create(info, null, null))
            {
                BuildSession build = tb.GetBuildSession(LifecycleManagedResourceTag.Unknown);
                build.AddEntry(entry);
                build.Commit();
                Assert.True(build.TryDispose());
            }
            using (TermBase tb = TermBase.Open(dir))
            {
                QuerySession query = tb.GetQuerySession(false);
                TBHit hit = query.LookupSegment(SegmentBuilder.CreateFromString("The wind turbine stands still."), "eng", "ger", null, true, "anna").Single();
                Assert.Equal("Windkraftanlage", hit.TargetTerm);
                Assert.False(((ITryDisposable)tb).TryDispose());
                Assert.True(query.TryDispose());
                Assert.True(((ITryDisposable)tb).TryDispose());
            }
            Directory.Delete(dir, true);
        }
    }
}
