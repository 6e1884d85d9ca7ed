/*
 * Carries an optional byte array for an id, with an int count of sent bytes and a long offset.
 */
using System;

namespace RentaZo.Server.Api.Desktop.Model.Networking.Common.ServerConnection;

public record SendBytes_REQUEST(
        Guid id,
        byte[]? data,
        int sentBytes,
        long offset)
{
    public SendBytes_REQUEST() : this(default(Guid), null, 0, 0L)
    {
    }
}
