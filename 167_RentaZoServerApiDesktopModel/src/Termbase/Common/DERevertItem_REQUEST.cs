/*
 * Record pairing a session Guid with an item position; the parameterless constructor gives
 * Guid.Empty and 0.
 */
using System;

namespace RentaZo.Server.Api.Desktop.Model.Termbase.Common;

public record DERevertItem_REQUEST(Guid sessionId, Int32 itemPos)
{
    public DERevertItem_REQUEST() : this(default, 0) { }
}
