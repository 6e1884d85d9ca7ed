/*
 * Protobuf message carrying translation rows as field 1, each row serialized into one byte array.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace RentaZo.Networking.Common.Model.TranslationDocument
{
    [ProtoContract]
    public class TranslationRowListDto
    {
        [ProtoMember(1)]
        public List<byte[]> TranslationRows { get; set; }
    }
}
