using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using RentaZo.Application;
using RentaZo.CoreStructures;
using RentaZo.TranslationMemory;
using RentaZo.TranslationMemory.Common;
using RentaZo.TranslationMemory.GUI;
using RentaZo.TranslationMemory.GUI.DirectEdit;
using Xunit;

namespace RentaZo.Tests
{
    public class TMEditorTests
    {
        // The TM editor opened as the TM list's Edit opens it (RentaZoApp.ShowTMDirectEditDocument, through the program's start,
        // behind its activation check) on a local TM with one entry: its query settings dialog confirmed, the editor's tab
        // shown in the main window with its filter bar, the entry in its grid.
        [Fact]
        public void EditorOpensOnALocalTMWithItsFilterBar() => ProgramStart.InNewProgram(() =>
        {
            using (ProgramStart.Program())
            {
                TMGlobalInfo info = LocalTMWithOneEntry("tmedit");
                TMDirectEditDocument doc = OpenEditor(info);
                var editor = (TMDirectEditControlEx)doc.DocumentControl;
                Assert.True(editor.Controls.Find("tmEditorFilterSortingControl1", true).OfType<TMEditorFilterSortingControl>().Single().Visible);
                Assert.Equal(1, doc.TMDirectEditHandler.AllCount);
                RentaZoApp.Instance.WindowManager.OnCloseDocument(doc);
                TMEngineCollection.UnInit();
            }
        });

        // An entry edited in the editor's grid (its target typed into) and saved with the editor's Commit (the ribbon's button,
        // through the window's command manager) is in the TM: the editor opened again on the TM shows the edited target.
        [Fact]
        public void EditedEntrySavedIsInTheTM() => ProgramStart.InNewProgram(() =>
        {
            using (var mainWindow = ProgramStart.Program())
            {
                TMGlobalInfo info = LocalTMWithOneEntry("tmsave");
                TMDirectEditDocument doc = OpenEditor(info);
                TMEditRow row = doc.DocumentControl.Controls.Find("TMEditRow", true).OfType<TMEditRow>().Single(r => r.Data != null);
                ((Control)row.TargetCell).Text += " (neu)";
                Assert.True(mainWindow.WindowCommandManager.DispatchCommand("TMCommit"));
                RentaZoApp.Instance.WindowManager.OnCloseDocument(doc);

                doc = OpenEditor(info);
                Assert.Equal(1, doc.TMDirectEditHandler.AllCount);
                Assert.Equal("Öffnen Sie die Datei. (neu)", doc.GetCachedEntry(0).Entry.TargetSegment.FinalPlainText);
                RentaZoApp.Instance.WindowManager.OnCloseDocument(doc);
                TMEngineCollection.UnInit();
            }
        });

        // The TM list's Import on a local TM (TMImportExecuter.Import as the list calls it once past its activation check, which
        // this unactivated copy refuses): its file dialog opens and lists the file types by name, each with its pattern.
        [Fact]
        public void ImportDialogListsTheFileTypesByName() => ProgramStart.InNewProgram(() =>
        {
            using (var mainWindow = ProgramStart.Program())
            {
                TMGlobalInfo info = LocalTMWithOneEntry("tmimport");
                var types = new System.Collections.Generic.List<string>();
                EventHandler idle = (s, e) =>
                {
                    foreach (Form form in System.Windows.Forms.Application.OpenForms.Cast<Form>().Where(f => f != mainWindow && f.Visible).ToList())
                    {
                        types.AddRange(ProgramStart.Descendants(form).OfType<ComboBox>().SelectMany(c => c.Items.Cast<object>().Select(i => i.ToString())));
                        form.Close();
                    }
                };
                System.Windows.Forms.Application.Idle += idle;
                try
                {
                    RentaZo.TranslationMemory.GUI.Import.TMImportExecuter.Import(mainWindow, info, RentaZo.TranslationMemory.Import.TMImportSourceFormat.Any, false, true);
                }
                finally { System.Windows.Forms.Application.Idle -= idle; }
                Assert.Contains("CSV files (*.csv)", types);
                Assert.Contains("TMX (*.tmx)", types);
                TMEngineCollection.UnInit();
            }
        });

        // A TM with one entry, made as the TM list's New makes a local TM, in a new TMs folder.
        private static TMGlobalInfo LocalTMWithOneEntry(string prefix)
        {
            string root = Path.Combine(Path.GetTempPath(), prefix + Guid.NewGuid().ToString("N"));
            ProgramStart.TMsAndProjectsIn(root);
            string name = "Edited " + Path.GetFileName(root);
            var info = new TMGlobalInfo(TMType.Local, name, Path.Combine(root, "TMs", name), "", new RentaZo.Common.LanguagePair("eng", "ger"), "", "", "", "me", "", "", false, false, false, false,
                false, false, false, DateTime.UtcNow, DateTime.UtcNow, TMEngineType.NGTM, DBSchemaState.Current);
            TMFunctions.CreateLocal(info);
            var tms = ProjectTMManager.Instance;
            tms.SetProjectParams(null, new TMEntryInfo("", "", "", "", "me", null), "eng", false);
            tms.SetProjectInfos(new TMProjectInfoCollection());
            tms.AddToProject(info, "ger");
            tms.SetPrimary(info, "ger");
            tms.AddEntryToPrimary(SegmentBuilder.CreateFromString("Open the file."), SegmentBuilder.CreateFromString("Öffnen Sie die Datei."), null, null, null, "ger", "doc", true, Roles.Translator);
            tms.SetProjectInfos(new TMProjectInfoCollection());
            return info;
        }

        // The TM list's Edit (RentaZoApp.ShowTMDirectEditDocument): its query settings dialog confirmed, the editor's tab shown.
        internal static TMDirectEditDocument OpenEditor(TMGlobalInfo info)
        {
            EventHandler idle = null;
            idle = (s, e) =>
            {
                TMQuerySettingsDialog dialog = System.Windows.Forms.Application.OpenForms.OfType<TMQuerySettingsDialog>().FirstOrDefault(f => f.Visible);
                if (dialog == null)
                    return;
                System.Windows.Forms.Application.Idle -= idle;
                ((Button)dialog.Controls.Find("btnOK", true).Single()).PerformClick();
            };
            System.Windows.Forms.Application.Idle += idle;
            ((IClientApplication)ClientApplication.Instance).ShowTMDirectEditDocument(new DirectEditOpenParam(info, 0, Roles.Nothing, null));
            System.Windows.Forms.Application.Idle -= idle;

            TMDirectEditDocument doc = null;
            for (int i = 0; i < 200 && (doc == null || doc.DocumentControl == null || !doc.DocumentControl.Visible); i++)
            {
                System.Windows.Forms.Application.DoEvents();
                doc = RentaZoApp.Instance.WindowManager.Documents.OfType<TMDirectEditDocument>().FirstOrDefault(d => d.Guid == info.Guid);
                System.Threading.Thread.Sleep(20);
            }
            Assert.NotNull(doc);
            return doc;
        }
    }
}
