using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ProtoBuf;
using RentaZo.Networking.Common.HeavyResources.Converters;
using RentaZo.Networking.Common.Model.StatInfo;
using RentaZo.Networking.Common.Models.Segments;
using RentaZo.Networking.Common.Models.Segments.Symbols;
using RentaZo.Networking.Common.Models.Segments.Symbols.Characters;
using RentaZo.Networking.Common.Models.Segments.TrackChange;
using RentaZo.Networking.Common.ServerProject.Models.DocumentSync;
using Xunit;

namespace RentaZo.Tests
{
    public class ServerContractProtobufTests
    {
        private static T RoundTrip<T>(T sent)
        {
            var ms = new MemoryStream();
            Serializer.Serialize(ms, sent);
            ms.Position = 0;
            return Serializer.Deserialize<T>(ms);
        }

        [Fact]
        public void ProjectResourcesAndUserCountsTravelThroughProtobuf()
        {
            var resGuid = Guid.NewGuid();
            var project = RoundTrip(new ProjectResourcesDto
            {
                ChangeTimestamp = new DateTime(2024, 5, 6, 7, 8, 9, DateTimeKind.Utc),
                LightResources = new[] { new ServerProjectResourceInfoDto { ResourceGuid = resGuid, Primary = true, ObjectId = "obj1", ResourceTypeName = "SegRules" } },
                ChangedLightResources = new[] { "SegRules" },
                CheckoutOfflineTMTB = true,
            });
            Assert.Equal(new DateTime(2024, 5, 6, 7, 8, 9), project.ChangeTimestamp);
            Assert.True(project.CheckoutOfflineTMTB);
            var res = Assert.Single(project.LightResources);
            Assert.Equal(resGuid, res.ResourceGuid);
            Assert.True(res.Primary);
            Assert.Equal("SegRules", res.ResourceTypeName);

            // A user's counts are sent as the base count type; the subtype (tag 101) comes back.
            var user = Assert.IsType<UserCountInfoDto>(RoundTrip<CountInfoBaseDto>(new UserCountInfoDto
            {
                UserName = "anna", DocumentAssignmentRole = 2, ConfirmedSegmentCount = 7, SegmentCount = 12,
                LockedSegmentCounts = new CountInfoBaseDto { SegmentCount = 3 },
            }));
            Assert.Equal("anna", user.UserName);
            Assert.Equal(2, user.DocumentAssignmentRole);
            Assert.Equal(7, user.ConfirmedSegmentCount);
            Assert.Equal(12, user.SegmentCount);
            Assert.Equal(3, user.LockedSegmentCounts.SegmentCount);
        }

        // A later deletion over text an earlier deletion already covers keeps that text deleted;
        // it does not turn the earlier deletion into an insertion.
        [Fact]
        public void OverlappingDeletionsComeBackAsDeletionsOnly()
        {
            TrackChangeRangeDto Deletion(string author, int day, int start, int length) => new TrackChangeRangeDto
            {
                Author = author, Timestamp = new DateTime(2024, 1, day, 0, 0, 0, DateTimeKind.Utc),
                Type = TrackChangeTypeDto.Deletion, Range = new RangeDto { Start = start, Length = length },
            };
            var dto = new SegmentDto
            {
                Symbols = "abcd".Select(c => (SymbolDto)new CharacterDto { Value = c }).ToList(),
                TrackChangeRange = new List<TrackChangeRangeDto> { Deletion("anna", 1, 0, 3), Deletion("bob", 2, 1, 2) },
            };
            var segment = dto.ToSegment();
            Assert.Equal("d", segment.FinalPlainText);
            Assert.Empty(segment.Insertions);
            Assert.Equal(new[] { ("anna", 0, 1), ("bob", 1, 2) }, segment.Deletions.Select(d => (d.Author, d.Start.Value, d.Length)).OrderBy(d => d.Item2));
        }
    }
}
