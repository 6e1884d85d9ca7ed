/*
 * Record pairing a session Guid with text; the parameterless constructor gives Guid.Empty and
 * null.
 */
using System;

namespace RentaZo.Server.Api.Desktop.Model.Termbase.Common;

public record DEReplaceCurrent_REQUEST(Guid sessionId, string text)
{
    public DEReplaceCurrent_REQUEST() : this(default, null) { }
}
