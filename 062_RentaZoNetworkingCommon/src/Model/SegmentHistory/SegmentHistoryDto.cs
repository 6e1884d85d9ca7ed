namespace RentaZo.Networking.Common.Model.SegmentHistory;

using System;
using System.Collections.Generic;
using ProtoBuf;

/// <summary>
/// Record of TranslationRowImpl for each version of a segment, to support document Translation/Review Versioning.
/// </summary>
[ProtoContract]
public class SegmentHistoryDto
{
    /// <summary>
    /// The row this history belongs to.
    /// </summary>
    [ProtoMember(1)]
    public Guid RowGuid { get; set; }
    /// <summary>
    /// Null when there are no versions to send.
    /// </summary>
    [ProtoMember(2)]
    public List<SegmentVersionDto>? Items { get; set; }
}
