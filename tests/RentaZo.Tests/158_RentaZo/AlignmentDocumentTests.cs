using System;
using System.Collections.Generic;
using System.Linq;
using RentaZo.CoreStructures;
using RentaZo.CoreStructures.RowDecorations;
using RentaZo.ReferenceDocuments.Alignment;
using RentaZo.ReferenceDocuments.Common;
using RentaZo.ReferenceDocuments.GUI;
using Xunit;
using AlignmentLink = RentaZo.ReferenceDocuments.Common.AlignmentLink;
using AlignmentLinkCollection = RentaZo.ReferenceDocuments.Common.AlignmentLinkCollection;
using AlignmentLinkType = RentaZo.ReferenceDocuments.Common.AlignmentLinkType;

namespace RentaZo.Tests
{
    public class AlignmentDocumentTests
    {
        static AlignerUnit U(string text) => new AlignerUnit(SegmentBuilder.CreateFromString(text),
            new RowMeta(Guid.NewGuid(), "", "", FormattedString.Empty, FormattedString.Empty), Guid.NewGuid(), false, new List<int>(), new List<SubSegmentLookupInfo>());

        // Joining target segments (as the alignment screen's Join does) whose confirmed link points past the source
        // count: the link stays, on the joined segment.
        [Fact]
        public void JoiningTargetSegmentsKeepsTheirConfirmedLink()
        {
            var doc = new AlignmentDocument(new RefDocInfo { DocType = RefDocType.Alignment, Name = "Pairs" });
            doc.Source = new AlignerUnitCollection(new List<AlignerUnit> { U("The house is red and old.") }, false);
            doc.Target = new AlignerUnitCollection(new List<AlignerUnit> { U("Vorwort."), U("Das Haus ist rot."), U("Es ist alt.") }, false);
            doc.Links = new AlignmentLinkCollection(new List<AlignmentLink> { new AlignmentLink(0, 1, AlignmentLinkType.Confirmed) });

            Assert.True(doc.JoinSegments(RentaZo.Common.SourceOrTarget.Target, 1, 2));

            Assert.Equal(new[] { (0, 1, AlignmentLinkType.Confirmed) }, doc.Links.Cast<AlignmentLink>().Select(l => (l.SourceIndex, l.TargetIndex, l.Type)));
        }
    }
}
