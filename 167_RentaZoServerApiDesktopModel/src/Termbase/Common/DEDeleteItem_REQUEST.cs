/*
 * Has the same two fields as DEApproveItem_REQUEST, sessionId and itemPos, defaulting to
 * Guid.Empty and 0.
 */
namespace RentaZo.Server.Api.Desktop.Model.Termbase.Common;

using System;

public record DEDeleteItem_REQUEST(
    Guid sessionId,
    int itemPos)
{
    public DEDeleteItem_REQUEST() : this(default, 0)
    {
    }
}
