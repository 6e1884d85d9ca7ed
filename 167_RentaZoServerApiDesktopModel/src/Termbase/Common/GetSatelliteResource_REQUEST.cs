/*
 * Record pairing a termbase Guid with satellite-resource parameters; without arguments these are
 * Guid.Empty and null.
 */
using System;
using RentaZo.Termbase.Common.Server;

namespace RentaZo.Server.Api.Desktop.Model.Termbase.Common {
    public record GetSatelliteResource_REQUEST(Guid tbGuid, GetSatelliteResourceParams param) {
        public GetSatelliteResource_REQUEST() : this(default, null) {
        }
    }
}
