/*
 * Identifies an item only by sessionId and itemPos, which default to Guid.Empty and 0.
 */
namespace RentaZo.Server.Api.Desktop.Model.Termbase.Common;

using System;

public record DEApproveItem_REQUEST(
    Guid sessionId,
    int itemPos)
{
    public DEApproveItem_REQUEST() : this(default, 0)
    {
    }
}
