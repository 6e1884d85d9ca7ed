/*
 * Immutable request naming a project and an uploaded file by Guid; the no-argument constructor
 * sets both to Guid.Empty.
 */
namespace RentaZo.Server.Api.Desktop.Model.Networking.Common.ServerConnection
{
    using System;

    public record BeginProcessDelivery_REQUEST(Guid projectGuid, Guid uploadFileId)
    {
        public BeginProcessDelivery_REQUEST() : this(default, default)
        {
        }
    }
}
