/*
 * Immutable request holding a session Guid and raw bytes; the no-argument constructor leaves them
 * empty and null.
 */
namespace RentaZo.Server.Api.Desktop.Model.Networking.Common.ServerConnection
{
    using System;

    public record BatchLookupBest_REQUEST(Guid sessionId, byte[] batchLookupParamsBytes)
    {
        public BatchLookupBest_REQUEST() : this(default, null)
        {
        }
    }
}
