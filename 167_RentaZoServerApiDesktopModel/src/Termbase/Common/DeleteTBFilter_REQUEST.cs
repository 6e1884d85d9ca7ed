/*
 * Record pairing tbGuid with filterGuid; the parameterless constructor sets both to Guid.Empty.
 */
using System;

namespace RentaZo.Server.Api.Desktop.Model.Termbase.Common;

public record DeleteTBFilter_REQUEST(Guid tbGuid, Guid filterGuid)
{
    public DeleteTBFilter_REQUEST() : this(default, default) { }
}
