/*
 * Request record pairing a session Guid with a TBGlobalInfo payload.
 */
using System;
using RentaZo.Termbase.Common;

namespace RentaZo.Server.Api.Desktop.Model.Termbase.Common;

public record UpdateTb_REQUEST(Guid sessionId, TBGlobalInfo info)
{
    /// <summary>
    /// Parameterless form yields Guid.Empty and a null info.
    /// </summary>
    public UpdateTb_REQUEST() : this(default, null)
    {
    }
}
