using System.Collections.Generic;
using ProtoBuf;

namespace RentaZo.Termbase.Common.Models;

/// <summary>
/// DTO for Language Data.
/// </summary>
[ProtoContract]
public class TbLanguageDataDto
{
    /// <summary>
    /// Gets or sets languages.
    /// </summary>
    [ProtoMember(1)]
    public Dictionary<string, TbItemDto> Languages { get; set; }
}
