using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using RentaZo.Common;
using RentaZo.Common.ResFx;
using RentaZo.Controls.ResFx;
using RentaZo.CoreStructures;
using RentaZo.Muse.Lifecycle;
using RentaZo.ReferenceDocuments.Common;
using Xunit;

namespace RentaZo.Tests
{
    public class MuseFromListTests
    {
        // On the program's start, the Muse list's New command: the new-Muse dialog (English to German) makes the Muse in the
        // user's Muse folder, then the retrain dialog it opens lists the local corpora; the corpus holding a bilingual document
        // (an XLIFF:doc file with its translations, imported by the corpus import job) is checked and the Muse trained on it
        // with every link, at the lowest sensitivity. The Muse then has the corpus as its training source and suggests a word.
        [Fact]
        public void NewMuseFromTheList_IsTrainedOnACheckedCorpus() => ProgramStart.InNewProgram(() =>
        {
            // The user's Muse folder (the program's options): a folder of the test's own.
            string dir = Path.Combine(Path.GetTempPath(), "muse" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            Directory.CreateDirectory(Path.Combine(dir, "TMs"));
            RentaZo.Controls.Application.GlobalSettings.AppPreferences.Instance.TMPath = Path.Combine(dir, "TMs");
            RentaZo.Controls.Application.GlobalSettings.AppPreferences.Instance.MusePath = Path.Combine(dir, "Muses");
            // Stored, as the options store them: on a first start the program reloads the preferences file it has just written.
            RentaZo.Controls.Application.GlobalSettings.AppPreferences.Save();
            using (var mainWindow = ProgramStart.Program())
            {
                ProgramStart.TMsAndProjectsIn(dir);   // with the lookups' change-tracked executer the program's start sets up
                mainWindow.Show();
                CorpusInfo corpus = CorpusListTests.NewCorpus("Muse");
                string[] src = Enumerable.Range(0, 16).Select(i => "colour" + i).ToArray(), trg = Enumerable.Range(0, 16).Select(i => "farbe" + i).ToArray();
                string[] srcN = { "house", "car", "boat", "garden", "tree" }, trgN = { "haus", "auto", "boot", "garten", "baum" };
                var xliff = new StringBuilder("<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<xliff version=\"1.2\" xmlns=\"urn:oasis:names:tc:xliff:document:1.2\" xmlns:doc=\"http://schema.interoperability-now.org\">\n" +
                    "<file original=\"pairs\" source-language=\"en\" target-language=\"de\" datatype=\"plaintext\"><body>\n");
                int id = 0;
                for (int i = 0; i < src.Length; i++)
                    for (int j = 0; j < srcN.Length; j++)
                        xliff.Append($"<trans-unit id=\"{++id}\"><source>The {srcN[j]} is {src[i]}.</source><target>Das {trgN[j]} ist {trg[i]}.</target></trans-unit>\n");
                xliff.Append("</body></file></xliff>\n");
                string file = Path.Combine(dir, "pairs.xlf");
                File.WriteAllText(file, xliff.ToString());
                var import = RentaZo.ReferenceDocuments.GUI.Import.LiveDocsImportController.ImportIntoCorpus(mainWindow, corpus, false, new[] { file }, dir);
                Assert.True(import.ImportResults.Single().Successful, import.ImportResults.Single().Error?.ToString());

                using (var form = new Form { Size = new System.Drawing.Size(900, 600) })
                using (var list = new RentaZo.Muse.GUI.MuseResourceControl(false) { Dock = DockStyle.Fill })
                {
                    form.Controls.Add(list);
                    form.Show();
                    list.ServerURL = Defines.MyComputerUrl;
                    bool created = false, trained = false;
                    EventHandler idle = (s, e) =>
                    {
                        Form shown = System.Windows.Forms.Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Visible);
                        if (!created && shown is RentaZo.Muse.GUI.MuseCreateOrPropertiesForm create)
                        {
                            ((RentaZo.Controls.LanguageControl)create.Controls.Find("langCtrlSource", true).Single()).SelectedLanguage = new RentaZo.Languages.Language("eng");
                            ((RentaZo.Controls.LanguageControl)create.Controls.Find("langCtrlTarget", true).Single()).SelectedLanguage = new RentaZo.Languages.Language("ger");
                            created = true;
                            ((Button)create.AcceptButton).PerformClick();
                        }
                        else if (!trained && shown is RentaZo.Muse.GUI.ReTrainMuseForm retrain)
                        {
                            var corpora = (DataGridView)retrain.Controls.Find("referenceDocumentResourceControl1", true).Single().Controls.Find("dataGridView", true).Single();
                            var row = corpora.Rows.Cast<DataGridViewRow>().Select(r => (DisplayedRecordBase)r.DataBoundItem).FirstOrDefault(r => r.Name == corpus.Name);
                            if (row == null)
                                return;   // the list is still being read
                            row.Selected = true;
                            ((RadioButton)retrain.Controls.Find("rbEveryLink", true).Single()).Checked = true;
                            ((TrackBar)retrain.Controls.Find("supportTrackBar", true).Single()).Value = 0;
                            trained = true;
                            ((Button)retrain.Controls.Find("btnStartReTrain", true).Single()).PerformClick();
                        }
                    };
                    System.Windows.Forms.Application.Idle += idle;
                    try
                    {
                        Assert.True(list.CommandBindingTable[ResourceCommands.New].Execute());
                    }
                    finally
                    {
                        System.Windows.Forms.Application.Idle -= idle;
                    }
                    Assert.True(created && trained, "created " + created + ", trained " + trained);
                }

                var info = MuseManager.Instance.GetInfoList().Single(m => m.TrainingSources.Any(t => t.ResourceId == corpus.Guid));
                Assert.StartsWith(Path.Combine(dir, "Muses"), info.Directory);
                // Trained: the Muse's word store holds what the training extracted (an untrained one is a few bytes).
                Assert.True(new FileInfo(Path.Combine(info.Directory, "wordstore.mmd")).Length > 100);
                // Looked up as the program looks a segment up (through the lookups' change-tracked executer), the trained
                // Muse suggests the word's translation.
                var hits = MuseManager.Instance.GetMuse(info.Guid).Lookup(SegmentBuilder.CreateFromString("My garden is"), "ger");
                Assert.Contains(hits, h => h.GeneratingText == "garden" && h.TranslationHint == "garten");
                Directory.Delete(dir, true);
            }
        });
    }
}
