/*
 * Record carrying a session Guid, text and an approvePending flag; the parameterless constructor
 * gives Guid.Empty, null and false.
 */
using System;

namespace RentaZo.Server.Api.Desktop.Model.Termbase.Common;

public record DEReplaceAll_REQUEST(Guid sessionId, string text, Boolean approvePending)
{
    public DEReplaceAll_REQUEST() : this(default, null, false) { }
}
