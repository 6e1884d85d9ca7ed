/*
 * Carries a sessionId, an itemPos and a TBEntry.
 */
namespace RentaZo.Server.Api.Desktop.Model.Termbase.Common;

using RentaZo.Termbase.Common;
using System;

public record DEApproveItem2_REQUEST(
    Guid sessionId,
    int itemPos,
    TBEntry entry)
{
    /// <summary>
    /// Defaults are Guid.Empty, position 0 and a null entry.
    /// </summary>
    public DEApproveItem2_REQUEST() : this(default, 0, null)
    {
    }
}
