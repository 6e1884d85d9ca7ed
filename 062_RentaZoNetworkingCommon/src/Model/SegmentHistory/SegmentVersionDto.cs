namespace RentaZo.Networking.Common.Model.SegmentHistory;

using System;
using RentaZo.Common.Models.Date;
using ProtoBuf;

[ProtoContract]
public class SegmentVersionDto
{
    /// <summary>
    /// Version on which the Segment was modified like:
    /// Lock, Confirm, Unlock, Unconfirm
    /// </summary>
    [ProtoMember(1)]
    public int MinorVersion { get; set; }

    /// <summary>
    /// Version on which the Segment changed between
    /// Not translated
    /// Draft
    /// Confirmed
    /// </summary>
    [ProtoMember(2)]
    public int MajorVersion { get; set; }

    /// <summary>
    /// If the segment was confirmed the segment column with
    /// version History
    /// will have a green document.
    /// </summary>
    [ProtoMember(3)]
    public bool IsSavedToDocument { get; set; }

    /// <summary>
    /// The Username which modifies the segment, could be null, if Server was unable to query name
    /// </summary>
    [ProtoMember(4)]
    public string? User { get; set; }

    /// <summary>
    /// Converted through DateTimeDto by the mapper's private helpers.
    /// </summary>
    [ProtoMember(5)]
    public DateTimeDto Date { get; set; }
    /// <summary>
    /// A serialized translation row, produced by ByteBuffer.CompactSaveAndGetBytes and read back
    /// into a TranslationRowImpl.
    /// </summary>
    [ProtoMember(6)]
    public byte[]? TranslationRow { get; set; }
}
