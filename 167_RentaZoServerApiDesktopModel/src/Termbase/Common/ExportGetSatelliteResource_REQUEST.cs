/*
 * Pairs a session id with a resource Guid; the empty constructor gives both default Guids so the
 * record can be built without arguments.
 */
using System;

namespace RentaZo.Server.Api.Desktop.Model.Termbase.Common
{
    public record ExportGetSatelliteResource_REQUEST(System.Guid sessionId, System.Guid guid)
    {
        public ExportGetSatelliteResource_REQUEST() : this(default(System.Guid), default(System.Guid))
        {
        }
    }
}
