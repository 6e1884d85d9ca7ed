/*
 * Wraps the per-user post-translation count list; an empty list reads back as null.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace RentaZo.Networking.Common.Model.StatInfo
{
    [ProtoContract]
    public class PostTranslationCountsDto
    {
        [ProtoMember(1)]
        public List<PostTranslationCountInfoDto> PostTranslationCounts { get; set; }
    }
}
