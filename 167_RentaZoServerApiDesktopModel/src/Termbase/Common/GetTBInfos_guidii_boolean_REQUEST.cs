/*
 * Record carrying several termbase Guids and an updateFromEngine flag; the empty constructor gives
 * a null array and false.
 */
using System;

namespace RentaZo.Server.Api.Desktop.Model.Termbase.Common {
    /// <summary>
    /// Record equality compares tbGuids by array reference, so two requests with equal-content
    /// arrays are not equal.
    /// </summary>
    public record GetTBInfos_guidii_boolean_REQUEST(Guid[] tbGuids, bool updateFromEngine) {
        public GetTBInfos_guidii_boolean_REQUEST() : this(null, false) {
        }
    }
}
