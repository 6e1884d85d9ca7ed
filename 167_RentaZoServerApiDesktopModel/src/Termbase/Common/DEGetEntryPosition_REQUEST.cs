/*
 * Immutable record pairing a session Guid with an entry id; the parameterless constructor gives
 * Guid.Empty and 0.
 */
using System;

namespace RentaZo.Server.Api.Desktop.Model.Termbase.Common;

public record DEGetEntryPosition_REQUEST(Guid sessionId, Int32 entryId)
{
    public DEGetEntryPosition_REQUEST() : this(default, 0) { }
}
