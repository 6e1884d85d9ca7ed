/*
 * Ties one slice, by its Guid and its DocDivisionInfoDto, to its TmAnalysisInfoDto;
 * DocumentInfoDto holds an array of these as SliceAnalysisData.
 */
using System;
using RentaZo.Networking.Common.ServerProject.Models;
using ProtoBuf;

namespace RentaZo.Networking.Common.Model.StatInfo
{
    [ProtoContract]
    public class SliceInfoDto
    {
        [ProtoMember(1)]
        public Guid SliceGuid { get; set; }

        [ProtoMember(2)]
        public TmAnalysisInfoDto TmAnalysis { get; set; }

        [ProtoMember(3)]
        public DocDivisionInfoDto Slice { get; set; }
    }
}
