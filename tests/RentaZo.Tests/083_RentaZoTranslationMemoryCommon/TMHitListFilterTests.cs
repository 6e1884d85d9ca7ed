using System;
using RentaZo.CoreStructures;
using RentaZo.TranslationMemory.Common;
using Xunit;

namespace RentaZo.Tests
{
    public class TMHitListFilterTests
    {
        static TMHit Hit(string target, int matchRate)
        {
            var entry = new TMEntry(SegmentBuilder.CreateFromString("Save"), SegmentBuilder.CreateFromString(target), false, false, Roles.Translator, DateTime.UtcNow, "u", "", "", "", "");
            return new TMHit(Guid.NewGuid(), false, "tm", entry, matchRate, 0, UnambiguityCheckResult.Unambiguous);
        }

        // Two exact hits with different targets, followed by a near-exact hit.
        [Fact]
        public void DropAmbiguousHits_NearExactHitLaterInArray_KeepsExactHits()
        {
            var hits = new[] { Hit("Speichern", 100), Hit("Sichern", 100), Hit("Speichern", 101) };

            Assert.Equal(3, TMHitListFilter.DropAmbiguousHits(hits).Length);
            Assert.Empty(TMHitListFilter.DropAmbiguousHits(new[] { Hit("Speichern", 100), Hit("Sichern", 100) }));
        }
    }
}
