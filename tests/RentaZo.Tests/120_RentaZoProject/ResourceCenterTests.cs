using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using RentaZo.Common.ResFx;
using RentaZo.Controls.ResFx;
using RentaZo.Termbase;
using RentaZo.Termbase.Common;
using RentaZo.TranslationMemory;
using RentaZo.TranslationMemory.Common;
using Xunit;

namespace RentaZo.Tests
{
    public class ResourceCenterTests
    {
        // The resource console as its command makes it (the command itself needs a Professional edition, which an unactivated
        // copy lacks), on the program's start: its TM and termbase pages list a local TM and termbase made as their lists' New
        // makes them.
        [Fact]
        public void TMAndTermbasePages_ListTheLocalResources() => ProgramStart.InNewProgram(() =>
        {
            using (ProgramStart.Program())
            {
                string root = Path.Combine(Path.GetTempPath(), "console" + Guid.NewGuid().ToString("N"));
                ProgramStart.TMsAndProjectsIn(root);
                // The TM and termbase registries are the machine's (kept between runs): a name of this run.
                string name = "Console " + Path.GetFileName(root);
                TMFunctions.CreateLocal(new TMGlobalInfo(TMType.Local, name, Path.Combine(root, "TMs", name), "", new RentaZo.Common.LanguagePair("eng", "ger"), "", "", "",
                    "me", "", "", false, false, false, false, false, false, false, DateTime.UtcNow, DateTime.UtcNow, TMEngineType.NGTM));
                var tb = new TBGlobalInfo(ResourceType.Local, name, Path.Combine(root, "TBs", name), null, "", "", "", "me", "", "", false, false, false, false);
                tb.Languages.AddRange(new[] { "eng", "ger" });
                TBFunctions.CreateLocal(tb);

                Type type = typeof(RentaZo.Project.ResourceCenterForm);
                using (var form = (Form)System.Activator.CreateInstance(type, true))
                {
                    type.GetMethod("ConstructForm", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null,
                        new object[] { form, RentaZo.Controls.ServerSelector.ReservedLoginRegistry.Instance, "TM" });
                    form.Show();
                    var categories = (ListBox)form.Controls.Find("lbCategories", true).Single();
                    foreach (int category in new[] { 0, 1 })
                    {
                        categories.SelectedIndex = category;
                        var page = form.Controls.Find("pnlPage", true).Single().Controls.OfType<HeavyResourceControl>().Single(p => p.Visible);
                        var grid = (DataGridView)page.Controls.Find("dataGridView1", true).Single();
                        // The list is read on a worker thread and shown on the window's.
                        for (DateTime end = DateTime.Now.AddSeconds(20); DateTime.Now < end && grid.Rows.Count == 0; System.Threading.Thread.Sleep(20))
                            System.Windows.Forms.Application.DoEvents();
                        Assert.Contains(name, grid.Rows.Cast<DataGridViewRow>().Select(r => ((DisplayedRecordBase)r.DataBoundItem).Name));
                    }
                }
            }
        });

        // The TMs that projects use, as the program asks before it exchanges or deletes a TM: the TMs of two projects closed
        // one after the other between two look-ups (a closing project hands its resources to the cache) are both in use.
        [Fact]
        public void TMsOfProjectsClosedBetweenTwoLookups_AreInUse() => ProgramStart.InNewProgram(() =>
        {
            using (ProgramStart.Program())
            {
                var cache = RentaZo.Project.LogicAndData.AppModel.LocalResourceUsedInProjectCache.Instance;
                cache.GetTMsUsedInProjects();
                var tms = new HashSet<Guid> { Guid.NewGuid(), Guid.NewGuid() };
                foreach (Guid tm in tms)
                {
                    var project = new RentaZo.Project.ProjectInfo();
                    project.CoreInfo.ID = Guid.NewGuid();
                    project.TMProjectInfos.Add(new TMProjectInfo { GlobalInfo = new TMGlobalInfo { Guid = tm } });
                    cache.UpdateResourceInfos(project);
                }
                Assert.Superset(tms, cache.GetTMsUsedInProjects());
            }
        });
    }
}
