using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using RentaZo.Common.ResFx;
using RentaZo.Common.ResFx.Heavy;
using RentaZo.Termbase;
using RentaZo.Termbase.Common;
using RentaZo.Termbase.GUI;
using Xunit;

namespace RentaZo.Tests
{
    // The editor's "edit termbase hit" job: the terms changed in EditTBEntryForm are stored in the project's termbase;
    // a term kept by its text keeps its details.
    public class EditTBEntryFormTests
    {
        [Fact]
        public void EditedTermsOfAnEntryAreStoredInTheTermbase() => ProgramStart.InNewProgram(() =>
        {
            using (ProgramStart.Program())
            {
                var info = new TBGlobalInfo(ResourceType.Local, "Edit" + Guid.NewGuid().ToString("N"), Path.Combine(Path.GetTempPath(), "tbedit-" + Guid.NewGuid().ToString("N")), null, "", "", "", "anna", "", "", false, false, false, false);
                info.Languages.AddRange(new[] { "eng", "ger" });
                TBGlobalInfo created = TBFunctions.CreateLocal(info);
                var tbs = ProjectTBManager.Instance;
                tbs.SetProjectParams(new TBSettings(), new TBEntryInfo("", "", "", "", "anna", "eng", "ger"), false, false, new List<string> { "ger" });
                TBProjectInfo pinfo = TBProjectInfo.CreateNewBasedOnGlobalInfo("", "", created, "ger");
                var infos = new TBProjectInfoCollection();
                infos.Add(pinfo);
                tbs.SetProjectInfos(infos, false);
                var entry = new TBEntry();
                foreach (var (lang, text) in new[] { ("eng", "wind turbine"), ("ger", "Windrad") })
                {
                    var item = new TBItem(lang);
                    item.Terms.Add(new TBTerm(text) { Example = "ex " + lang });
                    entry.Languages.Add(item);
                }
                int id = TBFunctions.GetTB(created.Guid).AddEntry(entry, true);

                using (EditTBEntryForm form = EditTBEntryForm.CreateForEdit(tbs.GetEntry(id, pinfo), "wind turbine", "Windrad", "eng", "ger", pinfo))
                {
                    form.Show();
                    form.Controls.OfType<TextBox>().First().Lines = new[] { "Windrad", "Windkraftanlage" };
                    form.Controls.OfType<Button>().Single().PerformClick();
                    Assert.Equal(DialogResult.OK, form.DialogResult);
                }

                List<TBTerm> ger = tbs.GetEntry(id, pinfo).Languages["ger"].Terms;
                Assert.Equal(new[] { "Windrad", "Windkraftanlage" }, ger.Select(t => t.Text));
                Assert.Equal("ex ger", ger[0].Example);
                tbs.SetProjectInfos(new TBProjectInfoCollection(), false);
                TBFunctions.TryToUnloadTB(created.Guid);
            }
        });
    }
}
