/*
 * Protobuf wrapper holding the list of custom properties attached to a TmEntryDto.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace RentaZo.Networking.Common.HeavyResources.TranslationMemories.Models;

[ProtoContract]
public class TmEntryMetadataDto
{
    [ProtoMember(1)]
    public List<TmCustomPropertyDto> Properties;
}
