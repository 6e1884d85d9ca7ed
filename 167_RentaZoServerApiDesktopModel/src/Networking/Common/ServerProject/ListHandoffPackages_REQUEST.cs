/*
 * Pairs a project GUID with a package filter; the parameterless constructor gives Guid.Empty and a
 * null filter.
 */
using System;
using RentaZo.Networking.Common.PackageHub;

namespace RentaZo.Server.Api.Desktop.Model.Networking.Common.ServerProject
{
    public record ListHandoffPackages_REQUEST(Guid projectGuid, PackageFilterInfo filter)
    {
        public ListHandoffPackages_REQUEST() : this(default, null) { }
    }
}
