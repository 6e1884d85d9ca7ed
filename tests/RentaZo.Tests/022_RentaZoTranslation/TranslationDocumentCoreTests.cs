using System;
using System.Collections.Generic;
using Bridarix.Utils.Serialization;
using RentaZo.CoreStructures;
using RentaZo.Translation;
using Xunit;

namespace RentaZo.Tests
{
    public class TranslationDocumentCoreTests
    {
        private static Segment Text(string s)
        {
            var sb = new SegmentBuilder();
            sb.AppendString(s);
            return sb.ToSegment();
        }

        private static TranslationDocumentCore NewDocument(IList<TranslationRowImpl> rows)
        {
            var info = new DocumentInfo(new DocumentStaticInfo(Guid.Empty, "deu", 0, null, Guid.Empty, Guid.Empty, null, null, false, Guid.Empty, Guid.Empty, null, null, Bridarix.Utils.TimeStamp.MinValue),
                new DocumentDynamicInfo("doc"), new SegmentCounts(), new DocumentComments(), null, null);
            return new TranslationDocumentCore(info, rows, null);
        }

        [Fact]
        public void ConfirmedTargetIsSavedAndReadBack()
        {
            var rows = new List<TranslationRowImpl>();
            foreach (string s in new[] { "Hello world", "Good bye" })
                rows.Add(new TranslationRowImpl(Text(s), Text(""), new RowMeta(Guid.NewGuid(), null, null, null, null), new RowDecorationImpl()));
            TranslationDocumentCore doc = NewDocument(rows);

            doc.ReplaceTarget(1, Text("Auf Wiedersehen"));
            doc.SetTranslationState(1, TranslationStates.ManuallyConfirmed);
            Assert.Equal(1, doc.SegmentStatistics.SegmentsConfirmed);

            var buf = new ByteBuffer(256);
            doc.SaveForUndoRedo(buf);
            TranslationDocumentCore loaded = NewDocument(new List<TranslationRowImpl>());
            loaded.RestoreForUndoRedo(new ByteBuffer(buf.GetRawBufferCopy()));

            Assert.Equal(2, loaded.Length);
            Assert.Equal(rows[1].RowID, loaded[1].RowID);
            Assert.Equal("Auf Wiedersehen", loaded[1].Target.ToString());
            Assert.Equal(TranslationStates.ManuallyConfirmed, loaded[1].Decoration.TranslationState);
            Assert.Equal("", loaded[0].Target.ToString());
            Assert.Equal(1, loaded.SegmentStatistics.SegmentsConfirmed);
        }

        // A divided document (each division a translator's share, as the project gives it): rows split and joined at a
        // division's first and last row stay in that division and the later division moves; undo/redo keeps the counts.
        [Fact]
        public void DivisionsFollowSplitAndJoinAtTheirEdges()
        {
            var rows = new List<TranslationRowImpl>();
            foreach (string s in new[] { "One two", "Three four", "Five six", "Seven eight" })
                rows.Add(new TranslationRowImpl(Text(s), Text(""), new RowMeta(Guid.NewGuid(), null, null, null, null), new RowDecorationImpl()));
            TranslationDocumentCore doc = NewDocument(rows);
            var first = new RentaZo.Project.DocDivisionInfo(Guid.NewGuid(), rows[0].RowID, rows[1].RowID, 0, 1, new SegmentCounts());
            var second = new RentaZo.Project.DocDivisionInfo(Guid.NewGuid(), rows[2].RowID, rows[3].RowID, 2, 3, new SegmentCounts());
            doc.SetSlices(new IDocumentSliceInfo[] { first, second }, true);

            var buf = new ByteBuffer(256);
            doc.SaveForUndoRedo(buf);
            doc.RestoreForUndoRedo(new ByteBuffer(buf.GetRawBufferCopy()));
            Assert.Equal((0, 1, 2), (first.FirstRowIndex, first.LastRowIndex, first.SegmentStatistics.SegmentsAll));
            Assert.Equal((2, 3, 2), (second.FirstRowIndex, second.LastRowIndex, second.SegmentStatistics.SegmentsAll));

            doc.SplitSegment(1, 5); // the first division's last row
            doc.SplitSegment(3, 4); // the second division's first row
            Assert.Equal(6, doc.Length);
            Assert.Equal((0, 2, 3), (first.FirstRowIndex, first.LastRowIndex, first.SegmentStatistics.SegmentsAll));
            Assert.Equal((3, 5, 3), (second.FirstRowIndex, second.LastRowIndex, second.SegmentStatistics.SegmentsAll));

            doc.JoinSegments(1, 2); // back into one row, at the first division's end
            Assert.Equal((0, 1, 2), (first.FirstRowIndex, first.LastRowIndex, first.SegmentStatistics.SegmentsAll));
            Assert.Equal((2, 4, 3), (second.FirstRowIndex, second.LastRowIndex, second.SegmentStatistics.SegmentsAll));
        }
    }
}
