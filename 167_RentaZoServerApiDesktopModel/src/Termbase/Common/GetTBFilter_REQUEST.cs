/*
 * Record pairing a filter Guid with filter parameters; the empty constructor gives Guid.Empty and
 * null.
 */
using System;
using RentaZo.Termbase.Common.Server;

namespace RentaZo.Server.Api.Desktop.Model.Termbase.Common {
    public record GetTBFilter_REQUEST(Guid filterGuid, GetTBFilterParams param) {
        public GetTBFilter_REQUEST() : this(default, null) {
        }
    }
}
