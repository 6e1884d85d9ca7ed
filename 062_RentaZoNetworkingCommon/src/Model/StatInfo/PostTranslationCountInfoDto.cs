/*
 * Post-translation counts for one user name: a Summary entry and a ByDocument list, both of type
 * PostTranslationCountInfoForDocumentDto.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace RentaZo.Networking.Common.Model.StatInfo
{
    [ProtoContract]
    public class PostTranslationCountInfoDto
    {
        [ProtoMember(1)]
        public string UserName { get; set; }

        [ProtoMember(2)]
        public PostTranslationCountInfoForDocumentDto Summary { get; set; }

        [ProtoMember(3)]
        public List<PostTranslationCountInfoForDocumentDto> ByDocument { get; set; }
    }
}
