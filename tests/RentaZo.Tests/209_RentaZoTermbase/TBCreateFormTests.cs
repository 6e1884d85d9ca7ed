using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using RentaZo.Controls.Application.GlobalSettings;
using RentaZo.Common.ResFx;
using RentaZo.CoreStructures;
using RentaZo.Languages;
using RentaZo.TBEngineWrapper;
using RentaZo.Termbase;
using RentaZo.Termbase.Common;
using RentaZo.Termbase.GUI;
using Xunit;

namespace RentaZo.Tests
{
    public class TBCreateFormTests
    {
        // A new local termbase from the termbase list, on the program's start: the form as the list's New opens it (the
        // command itself stops at the licence check of an unactivated copy), with the list's commit. OK creates the termbase
        // in the folder the form shows (the termbases' folder and the name), registers it, and a term added is found.
        [Fact]
        public void OK_CreatesTheLocalTermbase_WhoseTermIsFound() => ProgramStart.InNewProgram(() =>
        {
            using (ProgramStart.Program())
            using (var list = new TBResourceControl())
            using (var dlg = new TBCreateForm())
            {
                string root = Path.Combine(Path.GetTempPath(), "tbnew" + Guid.NewGuid().ToString("N"));
                AppPreferences.Instance.TBPath = root;
                string name = "New " + Path.GetFileName(root);
                var info = new TBGlobalInfo(ResourceType.LocalMaster, name, "", "", "", "", "", "me", "", "", false, false, true, false);
                dlg.LocalMode = true;
                dlg.ServerUrl = "local client";
                dlg.HandleCommit = (TBCreateForm.CommitDelegate)Delegate.CreateDelegate(typeof(TBCreateForm.CommitDelegate), list, "handleCommit");
                dlg.Shown += (sender, e) => ((Button)dlg.Controls.Find("bOK", true).Single()).PerformClick();
                Assert.Equal(DialogResult.OK, dlg.ShowDialog(false, true, info, LanguageData.Languages, new[] { "eng", "ger" }));

                TBGlobalInfo made = TBFunctions.Registry.GetAllInfos().Single(i => i.Name == name);
                Assert.Equal(Path.Combine(root, name), Path.GetFullPath(made.Directory));
                using (TermBase tb = TermBase.Open(made.Directory))
                {
                    var entry = new TBEntry { Modifier = "me" };
                    foreach (var (lang, text) in new[] { ("eng", "wind turbine"), ("ger", "Windrad") })
                    {
                        var item = new TBItem(lang);
                        item.Terms.Add(new TBTerm(text));
                        entry.Languages.Add(item);
                    }
                    using (var editor = new LocalTBDirectEditHandler(tb, tb.Info.Guid, false, "me", false, false))
                        editor.AddItem(entry);
                    QuerySession query = tb.GetQuerySession(false);
                    Assert.Equal("Windrad", query.LookupSegment(SegmentBuilder.CreateFromString("Stop the wind turbine."), "eng", "ger", null, true, "me").Single().TargetTerm);
                    query.TryDispose();
                }
            }
        });
    }
}
