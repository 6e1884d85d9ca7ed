/*
 * Record holding termbase and project Guids, both Guid.Empty when built without arguments.
 */
using System;

namespace RentaZo.Server.Api.Desktop.Model.Termbase.Common {
    public record GetMetaDefinitions_REQUEST(Guid tbGuid, Guid projectGuid) {
        public GetMetaDefinitions_REQUEST() : this(default, default) {
        }
    }
}
