/*
 * Protobuf message for one translation memory entry: source and target segments with the segments
 * around them, a context id, flags, a role, creation and modification details, project fields and
 * custom metadata. Field numbers 1 to 19 fix the wire format, not the order of members, so
 * changing a number breaks data that has already been serialized.
 */
using System;
using RentaZo.CoreStructures;
using RentaZo.Networking.Common.Models.Segments;
using ProtoBuf;

namespace RentaZo.Networking.Common.HeavyResources.TranslationMemories.Models;

[ProtoContract]
public class TmEntryDto
{
    [ProtoMember(1)]
    public SegmentDto SourceSegment;
    [ProtoMember(2)]
    public SegmentDto TargetSegment;

    [ProtoMember(3)]
    public SegmentDto PrecedingSegment;
    [ProtoMember(4)]
    public SegmentDto FollowingSegment;
    [ProtoMember(5)]
    public string ContextID;
    [ProtoMember(6)]
    public bool FromAlignment;
    [ProtoMember(7)]
    public bool IsCorrected;
    [ProtoMember(8)]
    public Roles Role;
    [ProtoMember(9)]
    public DateTime Modified;
    [ProtoMember(10)]
    public string UserName;
    [ProtoMember(11)]
    public string Subject;
    [ProtoMember(12)]
    public string Domain;
    [ProtoMember(13)]
    public string ClientID;
    [ProtoMember(14)]
    public string ProjectID;
    [ProtoMember(15)]
    public int Key;
    [ProtoMember(16)]
    public DateTime CreationDate;
    [ProtoMember(17)]
    public string CreatingUser;
    [ProtoMember(18)]
    public string Document;

    [ProtoMember(19)]
    public TmEntryMetadataDto Metadata;
}
