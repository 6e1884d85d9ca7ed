using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Bridarix.Utils;
using RentaZo.Common;
using RentaZo.Common.ResFx;
using RentaZo.Common.Dependencies;
using RentaZo.Common.ResFx.Heavy;
using RentaZo.CoreStructures;
using RentaZo.TranslationMemory;
using RentaZo.TranslationMemory.Common;
using RentaZo.TranslationMemory.GUI;
using Xunit;
using Segment = RentaZo.CoreStructures.Segment;

namespace RentaZo.Tests
{
    // The editor's "edit TM hit" job: the hit's entry edited in EditTMEntryForm is stored in its TM with the editing role.
    public class EditTMEntryFormTests
    {
        static Segment S(string text) => SegmentBuilder.CreateFromString(text);

        [Fact]
        public void EditedTargetOfAHitIsStoredInTheTM() => ProgramStart.InNewProgram(() =>
        {
            using (ProgramStart.Program())
            {
                ConfigBase<CustomConfig>.Instance.EnableClassicTM = true;
                DependencyCollector.SetDependency<RentaZo.CoreStructures.Lookup.IChangeTrackedLookupExecuter>("ChangeTrackedLookupExecuter", () => RentaZo.TranslationEnvironment.Common.ChangeTrackedLookupExecuter.Instance);
                string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
                TMEngineCollection.Init(dir, dir, TraceLevel.Off);
                Guid guid = TranslationMemoryMgr.CreateTM(new TMCreateInfo(dir, "tm", "", "me", "", "", "", "", false, new LangCodePair("eng", "ger"), false, false, true, false, true, false));
                var info = new TMGlobalInfo { Guid = guid, Name = "tm", Directory = dir, LangCodePair = new LangCodePair("eng", "ger"), TMType = TMType.Local, TMEngineType = TMEngineType.OldTMEngine };
                var tms = ProjectTMManager.Instance;
                tms.SetProjectParams(null, new TMEntryInfo("", "", "", "", "me", null), "eng", false);
                tms.SetProjectInfos(new TMProjectInfoCollection());
                tms.AddToProject(info, "ger");
                tms.SetPrimary(info, "ger");
                tms.AddEntryToPrimary(S("Open the file."), S("Öffne die Datei."), null, null, null, "ger", "doc", true, Roles.Translator);
                var hit = (TMHitClient)tms.Lookup(new BasicLookupParams(S("Open the file."), null, null, null), 50, "eng", "ger")[0];

                TMEntry committed = null;
                using (var form = new EditTMEntryForm())
                {
                    Assert.True(form.Init(hit.GetEntry(), hit.ProjectInfo, Roles.Reviewer1, (o, n) => committed = n));
                    form.Show();
                    form.Controls.OfType<TextBox>().First().Text = "Öffnen Sie die Datei.";
                    form.Controls.OfType<Button>().Single().PerformClick();
                    Assert.Equal(DialogResult.OK, form.DialogResult);
                }

                TMHit found = tms.Lookup(new BasicLookupParams(S("Open the file."), null, null, null), 50, "eng", "ger").Single();
                Assert.Equal("Öffnen Sie die Datei.", found.GetEntry().TargetSegment.FinalView.PlainText);
                Assert.Equal(Roles.Reviewer1, found.GetEntry().Role);
                Assert.Equal("Öffnen Sie die Datei.", committed.TargetSegment.FinalView.PlainText);
                tms.SetProjectInfos(new TMProjectInfoCollection());
                TMEngineCollection.UnInit();
            }
        });
    }
}
