/*
 * Record carrying tbGuid, a TBEntry and projectGuid; the parameterless constructor leaves the
 * entry null and both Guids as Guid.Empty.
 */
using System;
using RentaZo.Termbase.Common;

namespace RentaZo.Server.Api.Desktop.Model.Termbase.Common;

public record DeleteEntry_REQUEST(Guid tbGuid, TBEntry entry, Guid projectGuid)
{
    public DeleteEntry_REQUEST() : this(default, null, default) { }
}
