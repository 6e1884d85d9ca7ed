using System;
using Bridarix.Utils.Serialization;
using RentaZo.CoreStructures;
using RentaZo.Networking.Common.ServerProject;
using Xunit;

namespace RentaZo.Tests
{
    public class ProjectSearchResultTests
    {
        [Fact]
        public void OnlineProjectListRowsSurviveTheCompactFormat()
        {
            var row = new ServerProjectForListingInfo
            {
                Guid = Guid.NewGuid(), Name = "P1", TargetLangCodes = new[] { "ger", "fre" }, Client = "C",
                TimeClosed = new DateTime(2024, 1, 2), IsCGConnected = true, CustomerPortalQuoteId = 7,
                ProgressInfo = new SegmentCounts { SegmentsAll = 4, SegmentsProofread = 4 },
                WeightedCounts = new ProjectWeightedCounts(10, 20),
            };
            var sent = new ProjectSearchResult(true) { ServerProjectInfos = new[] { row }, ProjectCountInWhichUserIsPM = 3 };
            var got = new ProjectSearchResult(new ByteBuffer(ByteBuffer.CompactSaveAndGetBytes(sent)));
            var r = got.ServerProjectInfos[0];
            Assert.Equal(3, got.ProjectCountInWhichUserIsPM);
            Assert.Equal(new object[] { row.Guid, "P1", "ger,fre", "C", row.TimeClosed, true, false, 7, 2, 20f },
                new object[] { r.Guid, r.Name, string.Join(",", r.TargetLangCodes), r.Client, r.TimeClosed, r.IsCGConnected, r.IsWrappedUp,
                    r.CustomerPortalQuoteId, (int)r.ProjectTranslationStatus, r.WeightedCounts.WeightedWords });
        }

        [Fact]
        public void DocumentHistoryFilterKeepsPagingAndSearchTermInTheCompactFormat()
        {
            var sent = new DocumentHistoryItemFilter("anna", "doc1.docx", "ger", maxEventCount: 50, skipCount: 100, term: "deadline");
            var got = new DocumentHistoryItemFilter(new ByteBuffer(ByteBuffer.CompactSaveAndGetBytes(sent)));
            Assert.Equal((100, "deadline", 50), (got.SkipCount, got.Term, got.MaxEventCount));
            Assert.Equal(sent, got);
        }
    }
}
