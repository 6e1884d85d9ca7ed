using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using RentaZo.Common.ResFx;
using RentaZo.Termbase;
using RentaZo.Termbase.Common;
using RentaZo.Termbase.GUI;
using Xunit;

namespace RentaZo.Tests
{
    public class ProjectTBManagerTests
    {
        // The editor's term extraction can look up "the highest ranked termbases" of the project: with one termbase first
        // for German and French and another first for Spanish, both are the highest ranked.
        [Fact]
        public void HighestRankedTermbases_AreTheFirstOfEveryLanguage() => ProgramStart.InNewProgram(() =>
        {
            using (ProgramStart.Program())
            {
                var tbs = ProjectTBManager.Instance;
                tbs.SetProjectParams(new TBSettings(), new TBEntryInfo("", "", "", "", "anna", "eng", "ger"), false, false, new List<string> { "ger", "fra", "spa" });
                var infos = new TBProjectInfoCollection();
                var created = new List<TBGlobalInfo>();
                foreach (var (name, langs) in new[] { ("A", new[] { "ger", "fra" }), ("B", new[] { "spa" }) })
                {
                    var info = new TBGlobalInfo(ResourceType.Local, name + Guid.NewGuid().ToString("N"), Path.Combine(Path.GetTempPath(), "tbrank-" + Guid.NewGuid().ToString("N")), null, "", "", "", "anna", "", "", false, false, false, false);
                    info.Languages.AddRange(new[] { "eng" }.Concat(langs).ToArray());
                    created.Add(TBFunctions.CreateLocal(info));
                    foreach (string lang in langs)
                        infos.Add(TBProjectInfo.CreateNewBasedOnGlobalInfo("", "", created.Last(), lang));
                }
                TBRankHelper.RecalculateRanks(infos);
                tbs.SetProjectInfos(infos, false);

                Assert.Equal(created.Select(i => i.Guid).OrderBy(g => g), tbs.GetHighestRankedGlobalInfos().Select(i => i.Guid).OrderBy(g => g));
                tbs.SetProjectInfos(new TBProjectInfoCollection(), false);
                created.ForEach(i => TBFunctions.TryToUnloadTB(i.Guid));
            }
        });
    }
}
