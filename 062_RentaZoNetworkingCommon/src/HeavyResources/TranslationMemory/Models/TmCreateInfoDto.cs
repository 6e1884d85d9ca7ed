/*
 * TM creation settings that extend the shared heavy resource create info. Field numbers don't
 * follow the order of declaration, and only the numbers define the wire format.
 */
using System.ComponentModel;
using RentaZo.Networking.Common.HeavyResources.Models;
using ProtoBuf;

namespace RentaZo.Networking.Common.HeavyResources.TranslationMemory.Models;

[ProtoContract]
public class TmCreateInfoDto : HeavyResourceCreateInfoDto
{
    [ProtoMember(1)]
    public string? SourceLanguageCode { get; set; }
    [ProtoMember(2)]
    public string? TargetLanguageCode { get; set; }
    [ProtoMember(4)]
    public bool IceSpice { get; set; }
    [ProtoMember(6)]
    public bool AllowMultipleTranslations { get; set; }
    [ProtoMember(8)]
    public bool StoreFullPath { get; set; }
    
    /// <summary>
    /// protobuf-net skips writing a value equal to DefaultValue and, on read, leaves the
    /// initializer's value in place, so the attribute and the initializer must both stay true.
    /// </summary>
    [ProtoMember(3)]
    [DefaultValue(true)]
    public bool UseContext { get; set; } = true;
    [ProtoMember(5)]
    [DefaultValue(true)]
    public bool AllowReverseLookup { get; set; } = true;
    [ProtoMember(7)]
    [DefaultValue(true)]
    public bool StoreDocumentName { get; set; } = true;
    
    [ProtoMember(9)]
    [DefaultValue(TmEngineTypeDto.OldTMEngine)]
    public TmEngineTypeDto TmEngineType { get; set; }
}
