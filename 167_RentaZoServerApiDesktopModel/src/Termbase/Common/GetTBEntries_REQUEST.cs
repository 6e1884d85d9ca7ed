/*
 * Record naming a termbase, a set of entry ids and a satellite resource type.
 */
using System;
using System.Collections.Generic;
using RentaZo.Termbase.Common;

namespace RentaZo.Server.Api.Desktop.Model.Termbase.Common {
    public record GetTBEntries_REQUEST(Guid tbGuid, IEnumerable<int> entryIds, SatelliteResourceTypes resType) {
        /// <summary>
        /// Without arguments tbGuid is Guid.Empty, entryIds is null and resType is the enum's zero
        /// value.
        /// </summary>
        public GetTBEntries_REQUEST() : this(default, null, default(SatelliteResourceTypes)) {
        }
    }
}
