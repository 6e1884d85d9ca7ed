/*
 * Base type of the per-document edit distance results. A list typed as this base can carry any of
 * the three subtypes, and each subtype is identified on the wire by its ProtoInclude tag.
 */
using System;
using ProtoBuf;

namespace RentaZo.Networking.Common.Model.Reports
{
    [ProtoContract]
    [ProtoInclude(11, typeof(EditDistanceDiffFileResultsDto))]
    [ProtoInclude(12, typeof(EditDistanceFileResultsDto))]
    [ProtoInclude(13, typeof(FuzzyEditDistanceFileResultsDto))]
    public class EditDistanceFileResultsBaseDto
    {
        [ProtoMember(1)]
        public Guid DocumentGuid { get; set; }

        [ProtoMember(2)]
        public string FileName { get; set; }
    }
}
