using System.Collections.Generic;
using ProtoBuf;

namespace RentaZo.Termbase.Common.Models;

/// <summary>
/// DTO for Meta-data.
/// </summary>
[ProtoContract]
public class TbMetaDataDto
{
    /// <summary>
    /// Gets or sets the custom data fields.
    /// </summary>
    [ProtoMember(1)]
    public List<TbMetaInfoDto> MetaInfos { get; set; }

    /// <summary>
    /// Gets or sets the scope of the custom data configuration.
    /// </summary>
    [ProtoMember(2)]
    public TBMetaScope MetaScope { get; set; }
}
