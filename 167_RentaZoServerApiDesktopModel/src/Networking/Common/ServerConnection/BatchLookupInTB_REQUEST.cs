/*
 * Immutable request holding a session Guid and a BatchLookupRequest; the no-argument constructor
 * leaves the Guid empty and the request null.
 */
namespace RentaZo.Server.Api.Desktop.Model.Networking.Common.ServerConnection
{
    using System;
    using RentaZo.Termbase.Common.Server;

    public record BatchLookupInTB_REQUEST(Guid sessionId, BatchLookupRequest request)
    {
        public BatchLookupInTB_REQUEST() : this(default, null)
        {
        }
    }
}
