/*
 * Carries a project GUID and a package GUID as one request; the parameterless constructor leaves
 * both as Guid.Empty.
 */
using System;

namespace RentaZo.Server.Api.Desktop.Model.Networking.Common.ServerProject
{
    public record HandoffPackageDownloaded_REQUEST(Guid projectGuid, Guid packageId)
    {
        public HandoffPackageDownloaded_REQUEST() : this(default, default) { }
    }
}
