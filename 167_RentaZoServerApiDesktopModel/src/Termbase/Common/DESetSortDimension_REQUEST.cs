/*
 * Record pairing a session Guid with a TBSortDimension; the parameterless constructor sets both to
 * their type's default value.
 */
using System;
using RentaZo.Termbase.Common;

namespace RentaZo.Server.Api.Desktop.Model.Termbase.Common;

public record DESetSortDimension_REQUEST(Guid sessionId, TBSortDimension sortDimension)
{
    public DESetSortDimension_REQUEST() : this(default, default) { }
}
