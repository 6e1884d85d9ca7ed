/*
 * Protobuf message for one match: the matched TmEntryDto, the memory's Guid, match rate, flags,
 * fragment position and ranges, the unambiguity result and an optional source memory name.
 */
using System;
using System.Collections.Generic;
using RentaZo.CoreStructures;
using RentaZo.Networking.Common.HeavyResources.Models;
using ProtoBuf;

namespace RentaZo.Networking.Common.HeavyResources.TranslationMemories.Models;

/// <summary>
/// A hit that contains the translation for the segment.
/// </summary>
[ProtoContract]
public class TmHitDto
{
    [ProtoMember(1)]
    public Guid TmGuid;

    [ProtoMember(2)]
    public bool ReverseLookup;
    
    [ProtoMember(3)]
    public int MatchRate;
    
    [ProtoMember(4)]
    public bool BelowFuzzyThreshold;
    
    [ProtoMember(5)]
    public int FreckleFlags;
    
    [ProtoMember(6)]
    public TmEntryDto TmEntry;
    
    [ProtoMember(7)]
    public bool FragmentHit;
    
    [ProtoMember(8)]
    public int FragmentStart;
    
    [ProtoMember(9)]
    public int FragmentLength;
    
    [ProtoMember(10)]
    public List<RangeInfoDto> FragmentRanges;

    /// <summary>
    /// The member name matters only to callers; the wire uses field number 11 alone.
    /// </summary>
    [ProtoMember(11)]
    public bool IsHitForOriginalSegementVersion;

    [ProtoMember(12)]
    public UnambiguityCheckResult Unambiguity;
    
    /// <summary>
    /// Nullable; when the field is absent it deserializes as null.
    /// </summary>
    [ProtoMember(13)]
    public string? SourceTmName;
}
