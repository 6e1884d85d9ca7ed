using System;
using RentaZo.Controls;
using RentaZo.Termbase.Common;
using RentaZo.Termbase.GUI.DirectEdit;
using Xunit;

namespace RentaZo.Tests
{
    public class TBDirectEditViewTests
    {
        // The termbase editor's history pane (HistoryManager.CreateHistory, as the editor shows an entry's change log): metas set
        // for the first time have no old value; they are shown as changed from empty, and the rest of the history still shows.
        [Fact]
        public void HistoryShowsMetasSetForTheFirstTime()
        {
            ProgramStart.Resources();
            DateTime time = new DateTime(2024, 5, 6, 7, 8, 9, DateTimeKind.Utc);
            var subject = new TBEntryAtomicModificationEx("anna", time, TBModifTarget.EntryMeta, TBModifAction.Change, false) { Meta = "Subject", NewValue = "Energy" };
            var forbidden = new TBEntryAtomicModificationEx("anna", time, TBModifTarget.TermMeta, TBModifAction.Change, false) { Language = "eng", Term = "wind turbine", Meta = "Forbidden", NewValue = true };
            using (var box = new DisabledRichTextBox())
            {
                HistoryManager.CreateHistory(box, new[] { subject, forbidden });
                Assert.Contains("\"\" -> \"Energy\"", box.Text);
                Assert.Contains("No -> Yes", box.Text);
            }
        }

        // The editor's selection: a row taken out of the selection by its index leaves the row selected last as the last
        // selected position (the anchor of the next Shift selection), wherever the removed row stood in the list.
        [Fact]
        public void RemovingASelectedRowKeepsTheLastSelectedRow()
        {
            var selection = new SelectedPositionManager(null);
            selection.AddSelectedPosition(3);
            selection.AddSelectedPosition(7);
            selection.AddSelectedPosition(5);
            selection.RemoveSelectedPositionAt(1);
            Assert.Equal(5, selection.LastSelectedPosition);
            selection.RemoveSelectedPositionAt(0);
            Assert.Equal(5, selection.LastSelectedPosition);
            selection.RemoveSelectedPositionAt(0);
            Assert.Equal(-1, selection.LastSelectedPosition);
        }
    }
}
