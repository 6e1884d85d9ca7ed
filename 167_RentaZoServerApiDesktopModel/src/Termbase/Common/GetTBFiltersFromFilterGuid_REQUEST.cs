/*
 * Record keyed by a filter Guid but sharing GetTBFiltersParams with the termbase-keyed filters
 * request; the empty form gives Guid.Empty and null.
 */
using System;
using RentaZo.Termbase.Common.Server;

namespace RentaZo.Server.Api.Desktop.Model.Termbase.Common {
    public record GetTBFiltersFromFilterGuid_REQUEST(Guid filterGuid, GetTBFiltersParams param) {
        public GetTBFiltersFromFilterGuid_REQUEST() : this(default, null) {
        }
    }
}
