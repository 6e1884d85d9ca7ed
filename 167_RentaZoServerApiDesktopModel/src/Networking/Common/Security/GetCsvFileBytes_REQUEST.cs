/*
 * Request record pairing a job Guid with a long offset; the empty constructor sets both to their
 * defaults.
 */
using System;

namespace RentaZo.Server.Api.Desktop.Model.Networking.Common.Security
{
    public record GetCsvFileBytes_REQUEST(Guid jobGuid, long offset)
    {
        public GetCsvFileBytes_REQUEST() : this(default, 0L) { }
    }

}
