using System;
using RentaZo.Common;
using RentaZo.Translation;
using RentaZo.Translation2SQL;
using Xunit;

namespace RentaZo.Tests
{
    // The older in-memory document (242's TranslationDocData) edited through its CollectionAccessor with undo kept.
    public class OlderDocumentUndoTests
    {
        private static CollectionAccessor NewAccessor(int rows)
        {
            var data = new TranslationDocData();
            data._source = new SegmentCollection();
            data._target = new SegmentCollection();
            data._translationStatusCollection = new TranslationStatusCollection();
            for (int i = 0; i < rows; i++)
            {
                data._source.Add(Segment.CreateSegmentWithText("Row " + i));
                data._target.Add(Segment.CreateSegmentWithText(""));
                data._translationStatusCollection.Add(new TranslationSegmentStatus());
            }
            CollectionAccessor accessor = data.GetAccessor();
            accessor.MaintainUndoRedo = true;
            return accessor;
        }

        [Fact]
        public void CommentEditIsUndoneAndRedone()
        {
            CollectionAccessor accessor = NewAccessor(1);
            accessor.SetComment(0, "check the term");

            accessor.UndoLast(out _, out _, out _, out _);
            Assert.Null(accessor.GetComment(0));
            accessor.RedoLast(out _, out _, out _, out _);
            Assert.Equal("check the term", accessor.GetComment(0));
        }

        [Fact]
        public void RedoneConfirmationCountsInDocumentTotals()
        {
            CollectionAccessor accessor = NewAccessor(2);
            accessor.SetTranslationStateConfirmed(0, false, 0, "translator", false, false);
            Assert.Equal(1, accessor.AllSegsConfirmed);

            accessor.UndoLast(out _, out _, out _, out _);
            Assert.Equal(0, accessor.AllSegsConfirmed);
            accessor.RedoLast(out _, out _, out _, out _);
            Assert.Equal(1, accessor.AllSegsConfirmed);
        }

        [Fact]
        public void UndoListStaysAtSmallChangeLimitWhenOldestItemIsRowEdit()
        {
            CollectionAccessor accessor = NewAccessor(1);
            accessor.AddRowUndoRedo(0, new RowLockedUndoRedoItem(false));
            for (int rate = 1; rate <= accessor.SmallChangeLimit + 1; rate++)
                accessor.SetMatchRate(0, rate);

            Assert.Equal(accessor.SmallChangeLimit, accessor.UndoListLength);
        }

        [Fact]
        public void ChangeInfoWithoutRowsIsFormatted()
        {
            var removed = DocumentChangeInfo.CreateForRemove(Guid.NewGuid(), "manual.docx", "deu");
            Assert.Contains("Name: manual.docx", removed.ToString());
        }
    }
}
