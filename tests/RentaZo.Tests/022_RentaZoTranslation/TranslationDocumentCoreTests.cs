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
    }
}
