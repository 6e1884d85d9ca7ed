using System;
using System.IO;
using System.Linq;
using RentaZo.Common.ResFx;
using RentaZo.CoreStructures;
using RentaZo.TBEngineWrapper;
using RentaZo.Termbase;
using RentaZo.Termbase.Common;
using Xunit;

namespace RentaZo.Tests
{
    public class TBDirectEditTests
    {
        // Termbase direct edit: an entry added and then edited through the local direct-edit handler
        // (the handler behind the termbase editor) is found by a lookup with its new term.
        [Fact]
        public void EntryEditedThroughTheDirectEditHandlerIsFoundWithItsNewTerm()
        {
            ProgramStart.Resources();
            string dir = Path.Combine(Path.GetTempPath(), "tbde-" + Guid.NewGuid().ToString("N"));
            var info = new TBGlobalInfo(ResourceType.Local, "DE", dir, null, "", "", "", "anna", "", "", false, false, false, false);
            info.Languages.AddRange(new[] { "eng", "ger" });
            var entry = new TBEntry { Modifier = "anna" };
            foreach (var (lang, text) in new[] { ("eng", "wind turbine"), ("ger", "Windrad") })
            {
                var item = new TBItem(lang);
                item.Terms.Add(new TBTerm(text));
                entry.Languages.Add(item);
            }
            using (TermBase tb = TermBase.Create(info, null, null))
            {
                var editor = new LocalTBDirectEditHandler(tb, tb.Info.Guid, false, "anna", false, false);
                // The editor shows the entry count when it opens, before any edit.
                Assert.Equal(0, editor.ItemCount);
                editor.AddItem(entry);
                Assert.Equal(1, editor.ItemCount);
                TBEntry stored = editor.GetItemEntry(0);
                stored.Languages["ger"].Terms[0] = new TBTerm("Windkraftanlage");
                editor.UpdateItem(0, stored, true);
                editor.Dispose();
                QuerySession query = tb.GetQuerySession(false);
                TBHit hit = query.LookupSegment(SegmentBuilder.CreateFromString("Stop the wind turbine."), "eng", "ger", null, true, "anna").Single();
                Assert.Equal("Windkraftanlage", hit.TargetTerm);
                query.TryDispose();
            }
            Directory.Delete(dir, true);
        }

        // The editor's properties and import go through BeginImport, which gives up the editor's view of the termbase; when
        // the import cannot start because a lookup holds the termbase, the editor still shows its entries.
        [Fact]
        public void FailedBeginImport_LeavesTheEditorShowingItsEntries()
        {
            ProgramStart.Resources();
            string dir = Path.Combine(Path.GetTempPath(), "tbde-" + Guid.NewGuid().ToString("N"));
            var info = new TBGlobalInfo(ResourceType.Local, "DE", dir, null, "", "", "", "anna", "", "", false, false, false, false);
            info.Languages.AddRange(new[] { "eng", "ger" });
            var entry = new TBEntry { Modifier = "anna" };
            foreach (var (lang, text) in new[] { ("eng", "wind turbine"), ("ger", "Windrad") })
            {
                var item = new TBItem(lang);
                item.Terms.Add(new TBTerm(text));
                entry.Languages.Add(item);
            }
            using (TermBase tb = TermBase.Create(info, null, null))
            {
                var editor = new LocalTBDirectEditHandler(tb, tb.Info.Guid, false, "anna", false, false);
                editor.AddItem(entry);
                QuerySession lookup = tb.GetQuerySession(false);
                Assert.Throws<RentaZo.Termbase.Common.TBExclusionException>(() => editor.BeginImport(out ITBImportHandler handler));
                lookup.TryDispose();
                Assert.Equal(1, editor.ItemCount);
                editor.Dispose();
            }
            Directory.Delete(dir, true);
        }
    }
}
