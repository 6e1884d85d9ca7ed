/*
 * Extends CountInfosDto with document info and per-slice counts; as a ProtoInclude subtype, its
 * tags 1 and 2 live apart from the base tags.
 */
using System.Collections.Generic;
using RentaZo.Networking.Common.ServerProject.Models.DocumentInfo;
using ProtoBuf;

namespace RentaZo.Networking.Common.Model.StatInfo
{
    [ProtoContract]
    public class PostTranslationCountInfoForDocumentDto : CountInfosDto
    {
        [ProtoMember(1)]
        public DocumentInfoBaseDto DocumentInfo { get; set; }

        /// <summary>
        /// Keys compare by reference, since SliceIdentifierDto overrides no equality, so lookups
        /// need the stored key instance.
        /// </summary>
        [ProtoMember(2)]
        public Dictionary<SliceIdentifierDto, CountInfosDto> SliceResults { get; set; }
    }
}
