/*
 * Record pairing a termbase Guid with filter-list parameters; the empty constructor gives
 * Guid.Empty and null.
 */
using System;
using RentaZo.Termbase.Common.Server;

namespace RentaZo.Server.Api.Desktop.Model.Termbase.Common {
    public record GetTBFilters_REQUEST(Guid tbGuid, GetTBFiltersParams param) {
        public GetTBFilters_REQUEST() : this(default, null) {
        }
    }
}
