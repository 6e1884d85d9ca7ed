using System;
using System.Linq;
using RentaZo.CoreStructures;
using RentaZo.Project.POVReports;
using Xunit;

namespace RentaZo.Tests
{
    // The regions that the edit distance statistics and the change-tracked report compare between two versions of a
    // document: the rows both versions have are paired, one by one.
    public class DocumentRowsDiffTests
    {
        static ReadOnlyRowCollection Rows(params Guid[] ids) => new ReadOnlyRowCollection(ids.Select(id =>
            new TranslationRowImpl(new SegmentBuilder().ToSegment(), new SegmentBuilder().ToSegment(), new RowMeta(id, null, null, null, null), new RowDecorationImpl())).ToList());

        [Fact]
        public void A_row_only_one_version_has_leaves_the_shared_rows_paired()
        {
            Guid first = Guid.NewGuid(), second = Guid.NewGuid();
            var regions = DocumentRowsDiff.DiffDocumentsFindIdenticalRowRegions(Rows(Guid.NewGuid(), first, second), Rows(first, second)).ComparableRegions;
            Assert.Equal(new[] { new DocumentRowsDiff.RowsRegion(1, 1, 0, 1), new DocumentRowsDiff.RowsRegion(2, 1, 1, 1) }, regions);
        }
    }
}
