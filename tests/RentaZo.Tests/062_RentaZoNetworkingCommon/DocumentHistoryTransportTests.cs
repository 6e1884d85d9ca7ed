using Bridarix.Utils.Serialization;
using RentaZo.Networking.Common.ServerProject;
using Xunit;

namespace RentaZo.Tests
{
    public class DocumentHistoryTransportTests
    {
        // A project's document history travels as compact bytes with the filter that selected it and the server's
        // maximum item count; both come back as sent.
        [Fact]
        public void HistoryKeepsItsFilterAndMaximumItemCountInTransport()
        {
            var sent = new DocumentHistoryData(new DocumentHistoryItemInfo[0], null, new DocumentHistoryItemFilter("anna", null, null, 20, 0, "review"), 500);
            var got = new DocumentHistoryTransportContainer(new ByteBuffer(ByteBuffer.CompactSaveAndGetBytes(new DocumentHistoryTransportContainer(sent)))).History;
            Assert.Equal(500L, got.MaxHistoryItemCount);
            Assert.Equal(sent.Filter, got.Filter);
        }

        // A history item is archived in its storable form and read back as the same kind of event.
        [Fact]
        public void ArchivedReviewerChangeReportItemReadsBackAsTheSameEvent()
        {
            var stored = new DocumentReviewerChangeReportHistoryDetails().ConvertToPersistable();
            Assert.Equal(DocumentHistoryItemType.ReviewerChangeReport, stored.ConvertBack().HistoryItemType);
        }
    }
}
