/*
 * Immutable request naming a project and a package by Guid plus a long offset; the no-argument
 * constructor gives empty Guids and offset 0.
 */
namespace RentaZo.Server.Api.Desktop.Model.Networking.Common.ServerConnection
{
    using System;

    public record GetHandoffPackageBytes_REQUEST(Guid projectId, Guid packageId, long offset)
    {
        public GetHandoffPackageBytes_REQUEST() : this(default, default, 0L)
        {
        }
    }
}
