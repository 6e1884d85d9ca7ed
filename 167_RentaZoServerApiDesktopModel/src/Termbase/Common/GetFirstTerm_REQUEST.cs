/*
 * Record pairing a termbase Guid with search parameters; the empty constructor gives Guid.Empty
 * and null.
 */
using System;
using RentaZo.Termbase.Common.Server;

namespace RentaZo.Server.Api.Desktop.Model.Termbase.Common {
    public record GetFirstTerm_REQUEST(Guid tbGuid, SearchPatternInTBsParams param) {
        public GetFirstTerm_REQUEST() : this(default, null) {
        }
    }
}
